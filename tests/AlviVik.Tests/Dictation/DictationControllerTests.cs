/*
 * Drives DictationController with test doubles for keys, pill, microphone and inserter, which New
 * assembles into DictationParts. The first test runs a real engine host on synthesized speech and
 * waits for the text to be inserted. The other two use SilentEngine to check that Escape cancels
 * and that a password field is refused before the microphone opens. Keys raises its events only
 * when a test calls DoubleTap or Escape, Pill records each state it shows, and Inserter completes
 * a TaskCompletionSource with the first text it gets.
 */
using AlviVik.App.Dictation;
using AlviVik.App.Recorder;
using AlviVik.Audio;
using AlviVik.Core.Dictation;
using AlviVik.Core.Transcript;
using AlviVik.Engine;
using AlviVik.EngineHost;
using AlviVik.Platform.Dictation;
using AlviVik.Tests.Engine;
using AlviVik.Ui.ViewModels;

namespace AlviVik.Tests.Dictation;

/// <summary>The controller with the test's keys, pill, microphone and inserter.</summary>
public class DictationControllerTests
{
    private static readonly Anchor Caret = new(AnchorKind.Caret, new ScreenRect(100, 100, 2, 16));

    [Fact]
    public async Task A_double_tap_then_speech_then_silence_inserts_the_words_through_the_engine()
    {
        using var dir = new TempDir();
        // The spoken text is written to a WAV file and read back as 16 kHz mono.
        var speech = WavFile.Read16kMono(StandIn.Speak(dir, "hello world, this is a test of the recording"));
        await using var client = new EngineClient(StandIn.Host, StandIn.EngineDir, dir["engine.log"]);
        await client.StartAsync();
        // The load must report Transcribing; otherwise a later failure would come from the engine
        // and not the controller.
        Assert.True((await client.LoadAsync(StandIn.Load())).Transcribing);
        var (controller, keys, pill, inserter) = New(new EngineClientEngine(client), () => new Mic(speech));

        controller.Start();
        keys.DoubleTap();
        // The controller decides when to insert on its own; the test only waits, for up to 30
        // seconds.
        var text = await inserter.Text.Task.WaitAsync(TimeSpan.FromSeconds(30));

        Assert.Contains("hello world", text);
        Assert.Contains("recording", text);
        Assert.Contains(pill.Shown, s => s is PillState.Listening);
        // The controller clears Dictating on the keys once the dictation ends.
        Assert.False(keys.Dictating);
    }

    [Fact]
    public async Task Escape_while_listening_cancels_and_inserts_nothing()
    {
        // An empty speech array makes the microphone deliver nothing but silent chunks.
        var (controller, keys, pill, inserter) = New(new SilentEngine(), () => new Mic([]));

        controller.Start();
        keys.DoubleTap();
        // Polling until Listening appears makes sure Escape arrives while the controller is
        // listening.
        while (!pill.Shown.OfType<PillState.Listening>().Any())
            await Task.Delay(20);
        keys.Escape();
        // Running can be null, so this falls back to a completed task.
        await (controller.Running ?? Task.CompletedTask);

        Assert.False(inserter.Text.Task.IsCompleted);
        Assert.True(pill.Hidden);
        Assert.False(keys.Dictating);
    }

    [Fact]
    public void A_password_field_is_refused_before_the_microphone_opens()
    {
        var (controller, keys, pill, _) = New(new SilentEngine(), () => throw new InvalidOperationException("no microphone may open"),
            new TargetFacts(Caret, PasswordField: true, Elevated: false));

        controller.Start();
        keys.DoubleTap();

        // A null Running means no dictation task was started.
        Assert.Null(controller.Running);
        // The refusal is the only state the pill ever shows.
        Assert.Equal(new PillState.Message("Can't dictate into a password field"), Assert.Single(pill.Shown));
    }

    private static (DictationController, Keys, Pill, Inserter) New(IEngine engine, Func<IMicSource> mic, TargetFacts? target = null)
    {
        var (keys, pill, inserter) = (new Keys(), new Pill(), new Inserter());
        // Besides the test doubles, the parts take fixed delegates: a Ready engine, false, an
        // empty list and true.
        var parts = new DictationParts(keys, pill, () => target ?? new TargetFacts(Caret, false, false), inserter, mic,
            () => (EngineReadiness.Ready, engine), () => false, () => [], () => true);
        return (new DictationController(parts), keys, pill, inserter);
    }

    private sealed class Keys : IDictationKeys
    {
        public event Action? DoubleTapped;
        public event Action? Escaped;
        public bool Dictating { get; set; }
        public bool Running { get; private set; }
        public void Start() => Running = true;
        public void Stop() => Running = false;
        public void DoubleTap() => DoubleTapped?.Invoke();
        public void Escape() => Escaped?.Invoke();
    }

    private sealed class Pill : IDictationPill
    {
        /// <summary>
        /// A concurrent queue, because the test reads it while the controller may still be adding
        /// to it.
        /// </summary>
        public System.Collections.Concurrent.ConcurrentQueue<PillState> Shown { get; } = [];
        public bool Hidden { get; private set; }
        public void Show(PillState state, Anchor anchor) { Shown.Enqueue(state); Hidden = false; }
        public void Update(PillState state) { }
        public void Hide() => Hidden = true;
    }

    private sealed class Inserter : ITextInserter
    {
        public TaskCompletionSource<string> Text { get; } = new();
        public Task<InsertResult> InsertAsync(string text)
        {
            // TrySetResult keeps the first text; later inserts are ignored.
            Text.TrySetResult(text);
            return Task.FromResult(InsertResult.Inserted);
        }
    }

    /// <summary>16 kHz speech delivered at 48 kHz, ten times faster than spoken, then silence.</summary>
    private sealed class Mic(float[] speech16k) : IMicSource
    {
        private volatile bool _stopped;
        public event Action<float[], double>? Buffer;
        public event Action<Exception>? Failed { add { } remove { } }
        public event Action<MicEvent> DeviceChanged { add { } remove { } }
        public void Start() => new Thread(() =>
        {
            // Each pass moves 1600 samples, 0.1 s of 16 kHz speech.
            for (int at = 0; !_stopped; at += 1600)
            {
                // 4800 samples at 48 kHz are the same 0.1 s: i / 3 repeats each speech sample
                // three times, so i of 0 to 2 read at and i of 3 reads at + 1.
                var chunk = new float[4800];
                // Past the end of the speech the chunk stays zero, which is the silence that
                // follows.
                for (int i = 0; i < chunk.Length && at + i / 3 < speech16k.Length; i++)
                    chunk[i] = speech16k[at + i / 3];
                // Chunk n is stamped n × 0.1 s, and with a 10 ms sleep each 100 ms of audio
                // arrives in a tenth of the time.
                Buffer?.Invoke(chunk, at / 16000.0);
                Thread.Sleep(10);
            }
        }) { IsBackground = true }.Start();
        public void Dispose() => _stopped = true;
    }

    /// <summary>An engine that takes audio and never hears a word.</summary>
    private sealed class SilentEngine : IEngine
    {
        /// <summary>
        /// Updated is never raised, so the controller never hears a word.
        /// </summary>
        public event Action<UpdateMsg>? Updated { add { } remove { } }
        public event Action<FaultMsg>? Failed { add { } remove { } }
        public Task OpenAsync(string channel, bool diarize) => Task.CompletedTask;
        public void Push(string channel, float[] samples) { }
        public Task<FinalMsg> FinishAsync(string channel) => Task.FromResult(new FinalMsg(channel, [], []));
        public Task CloseAsync(string channel) => Task.CompletedTask;
    }
}
