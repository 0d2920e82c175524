using Avalonia.Controls;
using Avalonia.Platform;
using AlviVik.Ui.ViewModels;

namespace AlviVik.Ui;

/// <summary>
/// The app's lifecycle lives here, because the notch is only open while you're using it. Closed,
/// the window collapses to the camera housing and hides; this menubar icon is then the one steady
/// presence, able to toggle the notch, start or stop a recording, fetch an update and quit. That's
/// what <see cref="ShutdownMode.OnExplicitShutdown"/> is for: with the window closed, no longer a
/// shutdown trigger, this is the only way the app quits.
/// </summary>
public static class NotchTray
{
    public const string StartRecording = "Start Recording";
    public const string StopRecording = "Stop Recording";
    public const string Library = "Library";
    public const string Settings = "Settings…";
    public const string ShowTheNotch = "Show the Notch";
    public const string CheckForUpdates = "Check for Updates…";
    public const string Quit = "Quit AlviVik";

    /// <summary>
    /// The caller passes in quit so that the tray never touches the window or the desktop lifetime
    /// directly.
    /// </summary>
    public static TrayIcon Create(MainViewModel model, Action quit)
    {
        // The stream is disposed when Create returns, so WindowIcon has to read it during
        // construction.
        using var logo = AssetLoader.Open(new Uri("avares://AlviVik.Ui/Assets/logo.png"));
        var icon = new TrayIcon
        {
            Icon = new WindowIcon(logo),
            ToolTipText = "AlviVik",
            Menu = Menu(model, quit),
            IsVisible = true
        };

        // Toggle the notch.
        icon.Clicked += (_, _) => model.ToggleFromTray(DateTimeOffset.Now);

        return icon;
    }

    /// <summary>
    /// The menu is the whole app's lifecycle while the notch is closed: the notch story is a capture
    /// companion, and this menu is where it lives between uses.
    /// </summary>
    public static NativeMenu Menu(MainViewModel model, Action quit)
    {
        ArgumentNullException.ThrowIfNull(model);
        var record = new NativeMenuItem(RecordTitle(model));

        // The label follows the recorder's state, so the menu never lies.
        record.Click += (_, _) => model.Record.ToggleCommand.Execute(null);
        // Any Record property change recomputes the header. These handlers are never removed, so
        // the menu items stay alive as long as the models do.
        model.Record.PropertyChanged += (_, _) => record.Header = RecordTitle(model);

        // Open a tab straight from the menu.
        var library = new NativeMenuItem(Library);
        library.Click += (_, _) => model.Open(Tab.Library);
        var settings = new NativeMenuItem(Settings);
        settings.Click += (_, _) => model.Open(Tab.Settings);

        // The update rows only mean anything on a self-updating build.
        var checkForUpdates = new NativeMenuItem(CheckForUpdates) { IsVisible = model.Updates.SelfUpdating };
        checkForUpdates.Click += (_, _) =>
        {
            // The updates section lives on the settings tab; the outcome is written there, in one place.
            model.Open(Tab.Settings);
            model.Updates.CheckCommand.Execute(null);
        };

        // Shown only while there's a restart title to offer.
        var restart = new NativeMenuItem(model.Updates.TrayRestartTitle ?? "")
        {
            IsVisible = model.Updates.TrayRestartTitle != null
        };
        restart.Click += (_, _) => model.Updates.RestartCommand.Execute(null);
        model.Updates.PropertyChanged += (_, _) =>
        {
            restart.Header = model.Updates.TrayRestartTitle ?? "";
            restart.IsVisible = model.Updates.TrayRestartTitle != null;
        };

        // The click asks the model to flip the state and leaves the checkbox alone; the
        // PropertyChanged handler below then syncs IsChecked from NotchShown.
        var show = new NativeMenuItem(ShowTheNotch) { ToggleType = NativeMenuItemToggleType.CheckBox, IsChecked = model.NotchShown };
        show.Click += (_, _) => model.SetNotchShown(!model.NotchShown);
        model.PropertyChanged += (_, e) =>
        {
            // A null PropertyName means every property may have changed, so it also triggers a
            // refresh.
            if (e.PropertyName is null or nameof(MainViewModel.NotchShown))
            {
                show.IsChecked = model.NotchShown;
            }
        };

        // Explicit, because the notch going away isn't one (see the class summary).
        var quitItem = new NativeMenuItem(Quit);
        quitItem.Click += (_, _) => quit();

        return new NativeMenu
        {
            Items =
            {
                record,
                new NativeMenuItemSeparator(),
                library, settings,
                new NativeMenuItemSeparator(),
                checkForUpdates,
                restart,
                show,
                new NativeMenuItemSeparator(),
                quitItem
            }
        };
    }

    /// <summary>
    /// Used for both the initial header and every refresh, so the two can never disagree.
    /// </summary>
    public static string RecordTitle(MainViewModel model) =>
        model.Record.IsLive ? StopRecording : StartRecording;
}
