/*
 * Sets up the headless Avalonia app that the UI tests run in, which the assembly attribute points
 * at, and hands tests ready-made services. Services builds a note store and a settings file inside
 * a temporary folder. It pairs them with a recorder that never records, with NoUpdater.Instance or
 * the test's own updater, and with the system clock unless the test gives one. WriteNote writes a
 * note with NoteWriter into that same store folder, so view models built from Services on the same
 * folder see it. FixedClock and SetUpdater let a test pin the time and the update state.
 */
using Avalonia;
using Avalonia.Headless;
using AlviVik.Core.Store;
using AlviVik.Core.Transcript;
using AlviVik.Ui;
using AlviVik.Ui.Services;

[assembly: AvaloniaTestApplication(typeof(AlviVik.Tests.Ui.UiTestApp))]

namespace AlviVik.Tests.Ui;

/// <summary>The headless app the [AvaloniaFact] tests run in, and the services they hand the view models.</summary>
public static class UiTestApp
{
    /// <summary>
    /// The test runner calls this method because of the assembly attribute above; it starts
    /// AlviVik.Ui.App on the headless platform, so no window system is needed.
    /// </summary>
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<AlviVik.Ui.App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());

    /// <summary>Services over a store and a settings file in <paramref name="dir"/>.</summary>
    public static UiServices Services(TempDir dir, IUpdater? updater = null, TimeProvider? clock = null) =>
        new(new IdleRecorder(), updater ?? NoUpdater.Instance, new NoteLibrary(new Store(dir["store"])),
            new SettingsFile(dir["settings.json"]), new AppInfo("1.0.0", "2026-01-15"))
        {
            // Tests whose text depends on the date pass a FixedClock here; all others get the real
            // clock.
            Clock = clock ?? TimeProvider.System,
        };

    /// <summary>A note written the way the recorder writes one, started at <paramref name="started"/> (UTC).</summary>
    public static string WriteNote(TempDir dir, DateTimeOffset started, string transcript)
    {
        // The inbox folder is named after the start time in Unix seconds, so notes with different
        // starts get separate inboxes, while two notes started in the same second share one and
        // the second overwrites rec.m4a.
        var inbox = Directory.CreateDirectory(dir["inbox-" + started.ToUnixTimeSeconds()]).FullName;
        File.WriteAllBytes(Path.Combine(inbox, "rec.m4a"), new byte[64]);
        // Writes into the same "store" folder that Services reads, in UTC, so the note appears in
        // a library built by Services on this folder.
        var result = NoteWriter.Write(dir["store"], Path.Combine(inbox, "rec.m4a"), Path.Combine(inbox, "rec.json"),
            transcript, started.ToUnixTimeSeconds(), 65, Guid.NewGuid().ToString(), "test", false, TimeZoneInfo.Utc);
        // Fails the test with the writer's own error text instead of going on with a null path.
        Assert.True(result.Succeeded, result.Error);
        return result.NotePath!;
    }

    /// <summary>
    /// Returns the same instant on every call and reports UTC as the local zone, so dates shown by
    /// the view models do not depend on the machine's clock or zone.
    /// </summary>
    public sealed class FixedClock(DateTimeOffset now) : TimeProvider
    {
        public override DateTimeOffset GetUtcNow() => now;

        public override TimeZoneInfo LocalTimeZone => TimeZoneInfo.Utc;
    }

    /// <summary>A recorder with transcription ready and nothing recording.</summary>
    public sealed class IdleRecorder : IRecorder
    {
        public TranscriptionStatus Transcription => new TranscriptionStatus.Ready("test engine", true);
        /// <summary>
        /// Handlers are dropped on add, which is fine because the status never changes.
        /// </summary>
        public event Action? TranscriptionChanged { add { } remove { } }
        public Task PrepareAsync() => Task.CompletedTask;
        public bool CanCaptureScreen => false;
        public bool CaptureScreen { get; set; }
        public Task StartAsync() => Task.CompletedTask;
        public RecorderSnapshot Snapshot => RecorderSnapshot.Idle;
        public Task<RecordingOutcome>? Completion => null;
        /// <summary>
        /// Nothing is ever started, so stopping reports a Failed phase with no files and no lines.
        /// </summary>
        public Task<RecordingOutcome> StopAsync() => Task.FromResult(new RecordingOutcome(RecorderPhase.Failed, null, null, null, [], 0));
        public void NameSpeaker(string slot, string name, int recording) { }
        public void MoveLine(LiveBlock block, LiveSpeakerOverrides.Target target, int recording) { }
    }

    /// <summary>An updater whose state the test sets, counting the restarts asked of it.</summary>
    public sealed class SetUpdater(UpdateState state, bool restarts) : IUpdater
    {
        public int RestartsAsked { get; private set; }
        public UpdateState State => state;
        public event Action? Changed { add { } remove { } }
        public Task CheckAsync(bool userAsked) => Task.CompletedTask;
        public Task DownloadAsync() => Task.CompletedTask;
        /// <summary>
        /// Counts every call and answers with the flag given to the constructor, so a test can
        /// check both that a restart was asked and what happens when it is refused.
        /// </summary>
        public bool InstallAndRestart() { RestartsAsked++; return restarts; }
        public void InstallOnQuit() { }
    }
}
