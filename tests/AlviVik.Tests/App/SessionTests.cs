using AlviVik.App.Recorder;
using AlviVik.Audio;
using AlviVik.Core.Library;
using AlviVik.Core.Licensing;
using AlviVik.Core.Store;
using AlviVik.Core.Transcript;
using AlviVik.Engine;

namespace AlviVik.Tests.Recorder;

public class SessionTests
{
    [Fact]
    public async Task A_recording_is_saved_as_a_note_with_its_words_audio_and_waveform()
    {
        using var dir = new TempDir();
        // The tone and the wait after StartAsync are both 1.5 s, so the microphone has played all
        // of it by the stop.
        string mic = Tone(dir["mic.wav"], seconds: 1.5);
        var session = NewSession(dir, new Sources(() => new WavPlayer(mic)), new WordsEngine());

        await session.StartAsync();
        await Task.Delay(1500);
        SessionResult result = await session.StopAsync();

        var saved = Assert.IsType<SessionPhase.Saved>(result.Phase);
        var (path, note) = Assert.Single(new Store(dir["memory"]).AllNotesWithPaths().notes);
        Assert.Equal(saved.Path, path);
        // The segment that starts at 0.2 s is stamped [0:00].
        Assert.Equal("[0:00] hello world", File.ReadAllText(Path.Combine(dir["memory"], note.Transcript)));
        Assert.True(File.Exists(Path.Combine(dir["memory"], note.Media!)));
        // The range leaves room for start and stop timing around the 1.5 s of tone.
        Assert.InRange(note.DurationSec!.Value, 1.0, 2.5);
        Assert.NotEmpty(note.Waveform);
        // The library lists the same note, by Id.
        Assert.Equal(note.Id, Assert.Single(LibraryNotes.List(new Store(dir["memory"])).items).Id);
    }

    [Fact]
    public async Task The_free_version_stops_at_five_minutes_and_keeps_everything_before()
    {
        using var dir = new TempDir();
        // Five minutes of AAC take longer to encode than to check; the note keeps the audio as it is.
        var session = NewSession(dir, new Sources(() => new BurstMic()), new WordsEngine(), aac: new Copy());

        await session.StartAsync();
        // Nothing calls StopAsync; the session ends itself at the limit, and WaitAsync caps the
        // wait at one minute.
        SessionResult result = await session.Completion.WaitAsync(TimeSpan.FromMinutes(1));

        Assert.IsType<SessionPhase.Saved>(result.Phase);
        Assert.Contains(Session.FreeLimitCaveat, result.Caveats);
        // The last burst before the limit can carry it a few seconds past 300.
        Assert.InRange(result.DurationSeconds, 300, 310);
    }

    [Fact]
    public async Task Too_little_disk_refuses_before_the_microphone_opens()
    {
        using var dir = new TempDir();
        // 500L << 20 is 500 MiB, under the 1 GB minimum; the throwing microphone factory fails the
        // test if the check comes too late.
        var session = NewSession(dir, new Sources(() => throw new InvalidOperationException("no microphone may open")),
            new WordsEngine(), new Disk(500L << 20));

        await session.StartAsync();

        Assert.Equal(new SessionPhase.Failed("Not enough disk space to record: 500 MB free on test volume. AlviVik needs at least 1 GB."), session.Phase);
    }

    [Fact]
    public async Task A_screen_recording_that_fails_leaves_the_audio_note_with_a_caveat()
    {
        using var dir = new TempDir();
        string mic = Tone(dir["mic.wav"], seconds: 1);
        // FailingScreen starts by writing a one-byte file, and its FinishAsync returns a reason,
        // which marks failure, as in X11ScreenVideo.
        var session = NewSession(dir, new Sources(() => new WavPlayer(mic)), new WordsEngine(), screen: new FailingScreen());

        await session.StartAsync();
        await Task.Delay(1000);
        SessionResult result = await session.StopAsync();

        Assert.IsType<SessionPhase.Saved>(result.Phase);
        // The caveat is the session's own wording, not the video's "the capture stopped".
        Assert.Contains("The screen recording could not be started.", result.Caveats);
        var (_, note) = Assert.Single(new Store(dir["memory"]).AllNotesWithPaths().notes);
        Assert.Null(note.Video);
        // No .mov file is left anywhere under the recording folder.
        Assert.Empty(Directory.GetFiles(dir["recording"], "*.mov", SearchOption.AllDirectories));
    }

    /// <summary>
    /// 100L &lt;&lt; 30 is 100 GiB, well above the 1 GB minimum.
    /// </summary>
    private static Session NewSession(TempDir dir, IAudioSourceFactory sources, IEngine engine, IDiskSpace? disk = null, IScreenCapture? screen = null, IAacEncoder? aac = null) =>
        new(sources, engine, new SystemClock(), new RecorderPaths(dir["recording"], dir["memory"]), Entitlement.Free,
            aac ?? new MediaFoundationAac(), disk ?? new Disk(100L << 30), new PowerEvents(new PowerWatch()),
            new SessionOptions { Screen = screen, Zone = TimeZoneInfo.Utc });

    /// <summary>A 440 Hz tone, written the way the recorder writes its own audio.</summary>
    internal static string Tone(string path, double seconds)
    {
        using var wav = new PartWavWriter(path);
        // The length is the frame count times two, for interleaved left and right samples.
        float[] stereo = new float[(int)(seconds * 48000) * 2];
        for (int i = 0; i < stereo.Length; i++)
        {
            // i / 2 gives both channels of a frame the same value: i of 0 and 1 are frame 0, and i
            // of 2 and 3 are frame 1.
            stereo[i] = 0.5f * MathF.Sin(2 * MathF.PI * 440 * (i / 2) / 48000f);
        }
        wav.Write(stereo);
        // Finalise completes the header, unlike the killed run in the sweep test.
        wav.Finalise();
        return path;
    }

    internal sealed class Sources(Func<IMicSource> mic) : IAudioSourceFactory
    {
        public IMicSource CreateMic() => mic();

        /// <summary>
        /// The output route is IntoTheRoom, and any attempt to open system audio would surface as
        /// this exception.
        /// </summary>
        public IAudioSource CreateLoopback(int processId) => throw new InvalidOperationException("system audio plays into the room");

        public AudioOutputRoute ReadOutputRoute() => AudioOutputRoute.IntoTheRoom;
    }

    /// <summary>A microphone that delivers a second of tone at a time, as fast as it is taken.</summary>
    private sealed class BurstMic : IMicSource
    {
        /// <summary>
        /// Dispose sets this from another thread, which ends the loop.
        /// </summary>
        private volatile bool _stopped;

        public event Action<float[], double>? Buffer;

        public event Action<Exception>? Failed { add { } remove { } }

        public event Action<MicEvent> DeviceChanged { add { } remove { } }

        public void Start() => new Thread(() =>
        {
            float[] second = Enumerable.Range(0, 48000).Select(i => 0.5f * MathF.Sin(i / 10f)).ToArray();
            // The loop stops after 600 seconds of tone or at Dispose; the second argument passed
            // to Buffer is the buffer's start in seconds.
            for (int i = 0; !_stopped && i < 600; i++)
            {
                Buffer?.Invoke(second, i);
                Thread.Sleep(1);
            }
        }) { IsBackground = true }.Start();

        public void Dispose() => _stopped = true;
    }

    /// <summary>Hears "hello world" in whatever it is given.</summary>
    internal sealed class WordsEngine : IEngine, IAsyncDisposable
    {
        /// <summary>
        /// One segment from 0.2 s to 0.9 s, given back for every push and at the finish.
        /// </summary>
        private static readonly Segment[] Words = [new("hello world", 0.2, 0.9)];

        public event Action<UpdateMsg>? Updated;

        public event Action<FaultMsg>? Failed { add { } remove { } }

        public Task OpenAsync(string channel, bool diarize) => Task.CompletedTask;

        /// <summary>
        /// Every push raises an update with the same words, whatever the samples hold.
        /// </summary>
        public void Push(string channel, float[] samples) => Updated?.Invoke(new UpdateMsg(channel, Words, [], 0));

        public Task<FinalMsg> FinishAsync(string channel) => Task.FromResult(new FinalMsg(channel, Words, []));

        public Task CloseAsync(string channel) => Task.CompletedTask;

        public ValueTask DisposeAsync() => ValueTask.CompletedTask;
    }

    private sealed class Copy : IAacEncoder
    {
        /// <summary>
        /// The .m4a holds the WAV bytes unchanged.
        /// </summary>
        public void Encode(string wav, string m4a) => File.Copy(wav, m4a);
    }

    private sealed class Disk(long free) : IDiskSpace
    {
        public long FreeBytes(string path) => free;

        /// <summary>
        /// The volume name appears in the disk-space message.
        /// </summary>
        public string VolumeName(string path) => "test volume";
    }

    private sealed class FailingScreen : IScreenCapture
    {
        /// <summary>
        /// IsSupported is true, so the session does try the screen.
        /// </summary>
        public bool IsSupported => true;

        public IScreenVideo Create(string path, double originHostSeconds) => new Video(path);

        private sealed class Video(string path) : IScreenVideo
        {
            public event Action<string>? Failed { add { } remove { } }

            public long FramesWritten => 0;

            public void Start() => File.WriteAllBytes(path, [0]);

            public void WriteAudio(int startSample, float[] stereo) { }

            public Task<string?> FinishAsync() => Task.FromResult<string?>("the capture stopped");

            public void Dispose() { }
        }
    }
}
