using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using AlviVik.Ui.Services;
using AlviVik.Ui.ViewModels;
using AlviVik.Ui.Views;

namespace AlviVik.Ui;

public class App : Application
{
    /// <summary>
    /// The designer and XAML loader use this constructor; with no services,
    /// OnFrameworkInitializationCompleted creates no window, tray or listener.
    /// </summary>
    public App()
    {
    }

    public App(UiServices services)
    {
        _services = services ?? throw new ArgumentNullException(nameof(services));
    }

    private readonly UiServices? _services;

    // Inter ships as an embedded font; this names its family (asset/family#Style). Every control
    // resolves font 'Inter' against the registered family.
    public const string FontFamilyName = "fonts:Inter#Inter";

    /// <summary>
    /// Registers the bundled Inter font and makes FontFamilyName the default, so controls without
    /// an explicit font still get Inter.
    /// </summary>
    public static AppBuilder Configure(AppBuilder builder) =>
        (builder ?? throw new ArgumentNullException(nameof(builder))).WithInterFont().With(
            new Avalonia.Media.FontManagerOptions { DefaultFamilyName = FontFamilyName });

    public override void Initialize() => AvaloniaXamlLoader.Load(this);

    public override void OnFrameworkInitializationCompleted()
    {
        if (_services is { } services && ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            var model = new MainViewModel(services);
            var notch = new MainWindow { DataContext = model };

            // Own the lifecycle: closing the notch window (a mode change) must not end the app. Quitting
            // goes through the tray's Quit item or the updater's restart.
            desktop.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            desktop.MainWindow = notch;
            // Any shutdown request, not only the two quit paths below, stages the pending update
            // to install.
            desktop.ShutdownRequested += (_, _) => services.Updates.InstallOnQuit();

            // AllowClose is raised before Shutdown so the notch window is already allowed to close
            // when the lifetime closes it.
            model.Updates.Restarting += () =>
            {
                services.Updates.InstallOnQuit();
                notch.AllowClose = true;
                desktop.Shutdown();
            };
            // The tray's Quit runs the same sequence as the updater's restart: stage the update,
            // allow the close, then shut down.
            TrayIcon.SetIcons(this, [NotchTray.Create(model, () =>
            {
                services.Updates.InstallOnQuit();
                notch.AllowClose = true;
                desktop.Shutdown();
            })]);

            // A second launch (or the URL scheme) opens the notch instead of starting another instance.
            services.ListenForOpen?.Invoke(() => Avalonia.Threading.Dispatcher.UIThread.Post(model.Expand));

            // Load/warm the transcription model off the UI thread so the first capture isn't slow.
            services.Recorder.PrepareAsync();

            // Start the on-device dictation trigger, if its permission is already granted (it asks on use
            // otherwise, from Settings).
            services.Dictation?.Start();
        }
        // Runs for every lifetime, including when the service-dependent setup above was skipped.
        base.OnFrameworkInitializationCompleted();
    }
}
