using System.Collections;
using System.Reflection;
using Avalonia;
using AlviVik.App.Desktop;
using AlviVik.App.Recorder;
using AlviVik.Core.Licensing;
using AlviVik.Core.Store;
using AlviVik.Platform;
using AlviVik.Screen;
using AlviVik.Ui.Services;
using AlviVik.Ui.ViewModels;

namespace AlviVik.App;

/// <summary>
/// The program's start. One mode an invocation: the console recorder, or the window (after
/// waiting out the copy an update replaced, when it says so).
/// </summary>
public static class Program
{
    [STAThread]
    public static int Main(string[] args)
    {
        // An argument list is always required, even when empty.
        ArgumentNullException.ThrowIfNull(args);
        // The recorder mode only triggers when --record-cli is the first argument. That mode opens
        // no window and never claims the single instance.
        if (args is ["--record-cli", .. var rest])
        {
            // RecordCli parses only its own options, so the mode's flag is taken off.
            return RecordCli.RunAsync(rest).GetAwaiter().GetResult();
        }

        // Runs before the settings, the store or the instance claim are touched, so a replaced
        // copy has let go of them first.
        AppUpdater.WaitForPrevious(args);
        Action<string> log = Console.Error.WriteLine;
        var build = typeof(Program).Assembly;
        // ToString(3) gives a version such as 1.4.2. First throws when the build carries no
        // BuildDate metadata, so every build must stamp it.
        var info = new AppInfo(build.GetName().Version!.ToString(3),
            build.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "BuildDate").Value!);
        var settings = SettingsFile.Default();
        // A second copy only asks the running one to open its notch.
        using var single = SingleInstance.Claim(TimeSpan.FromSeconds(2), log);

        // Keys compare ordinally, so names that differ only in case stay distinct entries.
        var environment = Environment.GetEnvironmentVariables().Cast<DictionaryEntry>()
            .ToDictionary(e => (string)e.Key, e => (string?)e.Value, StringComparer.Ordinal);
        var store = Store.Open(null, environment, Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
        var paths = new RecorderPaths(AppPaths.Recording, store.Root);
        var aac = new MediaFoundationAac();
        using var power = new PowerWatch();
        power.Start();
        var parts = new SessionRecorder.SessionParts(new WindowsAudioSources(), new SystemClock(), aac, new DriveSpace(),
            new PowerEvents(power), new WindowsScreenCapture(log));
        var recorder = new SessionRecorder(
            async () =>
            {
                var start = await EngineStarter.StartAsync(log).ConfigureAwait(false);
                return (start.Engine, start.Client!, start.Diarizing, start.Label);
            },
            () => paths, () => parts, settings, info.BuildDate, log,
            () =>
            {
                // The sweep runs through the recorder's callback rather than here, so its problems
                // only reach the log.
                foreach (var problem in LaunchSweep.Run(paths, aac).Problems) log("Launch sweep: " + problem);
            });
        // The zip build updates itself; only the copy that runs may touch its folder.
        using var updater = single is null ? null : new AppUpdater(AppContext.BaseDirectory, info.Version,
            () => settings.ReadEntitlement(info.BuildDate) switch
            {
                Entitlement.Licensed l => l.Until,
                Entitlement.Lapsed l => l.Until,
                _ => null!,
            },
            settings.ReadCheckForUpdates, log);
        // A second copy has no updater and gets NoUpdater in its place.
        var services = new UiServices(recorder, updater as IUpdater ?? NoUpdater.Instance, new NoteLibrary(store), settings, info)
        {
            ListenForOpen = single is null ? null : single.Listen,
            Dictation = AlviVik.App.Dictation.DictationHost.Create(recorder, settings, log),
        };

        // An activation link's key goes through the Settings page's check and save; the notch opens
        // either way (this window, or the running copy's).
        if (args is [var link] && ActivationUrl.Key(link) is { } key)
        {
            // The key is saved before a second copy exits, so a link opened while the app runs
            // still activates it.
            new SettingsViewModel(services, new UpdatesViewModel(services, null)).SaveKey(key);
        }
        // A null claim means another copy holds the instance. This one stops here after passing on
        // any key.
        if (single is null)
        {
            return 0;
        }

        try
        {
            // Blocks until the window's lifetime ends.
            return AlviVik.Ui.App.Configure(AppBuilder.Configure(() => new AlviVik.Ui.App(services)).UsePlatformDetect())
                .StartWithClassicDesktopLifetime(args);
        }
        finally
        {
            // The recorder is disposed even when the UI throws, and the process waits for it
            // before exiting.
            recorder.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
    }
}
