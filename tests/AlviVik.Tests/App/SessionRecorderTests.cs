/*
 * Checks SessionRecorder at two edges: a recording started while the engine is still starting, and
 * a recording whose folder cannot be set up. Both tests build the recorder with
 * RecordPageTests.Recorder and an engine-start delegate.
 */
using AlviVik.App.Desktop;
using AlviVik.Engine;
using AlviVik.Tests.Ui;
using AlviVik.Ui.Services;

namespace AlviVik.Tests.Recorder;

public class SessionRecorderTests
{
    [Fact]
    public async Task A_recording_started_before_the_engine_is_ready_is_saved_as_audio_with_the_not_ready_caveat()
    {
        using var dir = new TempDir();
        // This is never completed, so the engine stays Preparing for the whole test.
        var starting = new TaskCompletionSource<(IEngine, IAsyncDisposable, bool, string)>();
        var recorder = RecordPageTests.Recorder(dir, new SettingsFile(dir["settings.json"]), () => starting.Task);
        // Not awaited, because it would wait on that engine start.
        _ = recorder.PrepareAsync();

        await recorder.StartAsync();
        Assert.IsType<TranscriptionStatus.Preparing>(recorder.Transcription);
        Assert.Equal(RecorderPhase.Recording, recorder.Snapshot.Phase);
        // The 300-second limit is already in place with no engine ready.
        Assert.Equal(300d, recorder.Snapshot.LimitSeconds);
        await Task.Delay(1000);
        RecordingOutcome outcome = await recorder.StopAsync();

        Assert.Equal(RecorderPhase.Saved, outcome.Phase);
        Assert.Contains(SessionRecorder.NotReadyCaveat, outcome.Caveats);
    }

    [Fact]
    public async Task A_recording_that_cannot_be_set_up_shows_as_failed_instead_of_throwing()
    {
        using var dir = new TempDir();
        // The recording folder would have to sit inside a file.
        File.WriteAllText(dir["recording"], "");
        var recorder = RecordPageTests.Recorder(dir, new SettingsFile(dir["settings.json"]),
            () => Task.FromException<(IEngine, IAsyncDisposable, bool, string)>(new IOException("no host")));
        // A failed engine start leaves transcription Off, not Preparing.
        await recorder.PrepareAsync();
        Assert.IsType<TranscriptionStatus.Off>(recorder.Transcription);

        // StartAsync reports the failure through Snapshot and Completion instead of throwing.
        await recorder.StartAsync();

        Assert.Equal(RecorderPhase.Failed, recorder.Snapshot.Phase);
        RecordingOutcome outcome = await recorder.Completion!;
        Assert.Equal(RecorderPhase.Failed, outcome.Phase);
        Assert.StartsWith("Couldn't start recording: ", outcome.Message);
    }
}
