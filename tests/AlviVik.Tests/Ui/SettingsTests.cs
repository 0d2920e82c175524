/*
 * Checks the settings page's licence key entry and update switch, and the update notice's restart,
 * against a settings file in a temporary folder.
 */
using Avalonia.Headless.XUnit;
using AlviVik.Ui.Services;
using AlviVik.Ui.ViewModels;

namespace AlviVik.Tests.Ui;

public class SettingsTests
{
    [AvaloniaFact]
    public void Pasted_text_that_is_not_a_key_is_refused_unsaved_and_the_update_switch_is_saved_and_read_back()
    {
        using var dir = new TempDir();
        var services = UiTestApp.Services(dir);
        var settings = new SettingsViewModel(services, new UpdatesViewModel(services, null));

        settings.KeyText = "  not-a-licence-key \n";
        // The padded text is not a key, so it is refused with a message and nothing is written,
        // which leaves no settings file yet.
        settings.SaveKeyCommand.Execute(null);
        Assert.Equal(Licence.NotAKey, settings.KeyMessage);
        Assert.False(File.Exists(dir["settings.json"]));
        Assert.Equal(Licence.FreeHeadline, settings.LicenceHeadline);

        settings.CheckForUpdates = false;
        // A fresh view model reads the switch back from the file, and saving it stored no licence
        // key.
        var again = new SettingsViewModel(services, new UpdatesViewModel(services, null));
        Assert.False(again.CheckForUpdates);
        Assert.Null(new SettingsFile(dir["settings.json"]).ReadLicenceKey());
    }

    [AvaloniaFact]
    public void A_downloaded_update_takes_the_notice_card_and_restarts_only_when_no_recording_would_be_cut()
    {
        using var dir = new TempDir();
        // The updater reports a downloaded 2.0.0 and allows restarts, and the lambda tells the
        // view model whether a recording is running.
        var updater = new UiTestApp.SetUpdater(new UpdateState.Ready("2.0.0", "Notes"), restarts: true);
        var recording = true;
        var updates = new UpdatesViewModel(UiTestApp.Services(dir, updater), () => recording);
        int restarting = 0;
        updates.Restarting += () => restarting++;

        Assert.True(updates.Notice.IsShown);
        Assert.True(updates.Notice.CanRestart);
        Assert.Equal("AlviVik 2.0.0 is ready. Restart to update.", updates.Notice.Title);
        Assert.Equal("Restart to Update to 2.0.0", updates.TrayRestartTitle);

        // While recording, the restart asks nothing of the updater; once recording stops, one
        // request goes out and Restarting is raised once.
        updates.Notice.RestartCommand.Execute(null);
        Assert.Equal(0, updater.RestartsAsked);
        recording = false;
        updates.Notice.RestartCommand.Execute(null);
        Assert.Equal((1, 1), (updater.RestartsAsked, restarting));
    }
}
