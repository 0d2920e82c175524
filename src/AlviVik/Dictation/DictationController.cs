/*
 * Turns a double-tap of Ctrl into one dictated phrase that is typed where the cursor is. A nested
 * Phrase owns the microphone subscription and resamples its audio into fixed 16 kHz batches. It
 * holds those batches until an engine is ready, then feeds them both to a LiveDictationGate and to
 * the engine. The gate's verdicts, microphone failures and engine faults all race to complete one
 * TaskCompletionSource. RunAsync drives each phrase on a pool thread in this order: start the mic,
 * wait for the engine, open the channel, listen, watch until Stop completes, switch to Typing,
 * flush, apply aliases, recheck the target and insert. The controller lock keeps at most one
 * phrase alive, and a counter lets newer pill work retire an older delayed hide.
 */
using System.Diagnostics;
using AlviVik.App.Recorder;
using AlviVik.Audio;
using AlviVik.Core.Dictation;
using AlviVik.Core.Panel;
using AlviVik.Core.Transcript;
using AlviVik.Engine;
using AlviVik.Platform.Dictation;
using AlviVik.Ui.Services;
using AlviVik.Ui.ViewModels;

namespace AlviVik.App.Dictation;

/// <summary>The live dictation the friend uses every time: press Ctrl twice in a text field and speak.
/// The words arrive where the cursor is.
/// <para/>
/// A second double-tap while typing is ignored: finishing, flushing and pasting must not be pulled
/// out from under a word already being written. Anything else in the middle of a phrase gives the
/// phrase up.</summary>
internal sealed class DictationController : IDictation, IAsyncDisposable
{
    /// <summary>
    /// Channel name used for opening, pushing, finishing and closing the engine channel and for
    /// filtering its updates, so every call must use this same value.
    /// </summary>
    private const string Channel = "dict";
    /// <summary>
    /// Samples per second after resampling; it turns the count of captured samples into the seconds
    /// offset handed to the gate.
    /// </summary>
    private const int Rate = 16_000;
    /// <summary>
    /// At 16,000 samples per second, 1,600 samples make 0.1 s of audio per push.
    /// </summary>
    private const int Batch = 1_600;

    /// <summary>
    /// Why a phrase stopped; the first TrySetResult on Stop wins and any later reason is dropped.
    /// </summary>
    internal enum PhraseEnd
    {
        Insert,
        Cap,
        GiveUp,
        MicStopped,
        EngineFailed,
        Cancelled,
    }

    internal enum PhrasePhase
    {
        Listening,
        /// <summary>The flush has been asked for; the words can no longer change.</summary>
        Typing,
    }

    /// <summary>
    /// One dictation's state. Mic callbacks, engine update callbacks and the watch loop reach it
    /// from different threads, so its mutable fields are read and written under _lock.
    /// </summary>
    private sealed class Phrase
    {
        private readonly System.Threading.Lock _lock = new();
        private readonly Resampler48To16 _resampler = new();
        private readonly List<float> _pending = [];
        private readonly List<float[]> _preroll = [];
        private IMicSource? _mic;
        private IEngine? _engine;
        private LiveDictationGate? _gate;
        /// <summary>
        /// _captured counts resampled samples already cut into batches, _delivered counts raw
        /// samples received (even after the mic stops) and _seen is the _delivered value at the
        /// last silence check.
        /// </summary>
        private long _captured;
        private long _delivered;
        private long _seen;
        private long _lastProgress = Stopwatch.GetTimestamp();
        private bool _micStopped;

        public Phrase(Anchor anchor)
        {
            Anchor = anchor;
            // Continuations run asynchronously so code awaiting Stop does not resume inline on the
            // mic or engine thread that set the result.
            Stop = new TaskCompletionSource<PhraseEnd>(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        public Anchor Anchor { get; }
        public Task? Task { get; set; }
        public PhrasePhase Phase { get; set; } = PhrasePhase.Listening;
        public TaskCompletionSource<PhraseEnd> Stop { get; }
        /// <summary>
        /// Volatile because RunAsync, the watch loop and the ready-hint continuation read it
        /// without taking a lock.
        /// </summary>
        public volatile bool Cancelled;

        /// <summary>
        /// True once Listen has created the gate; the ready hint uses it to see whether listening
        /// has already begun.
        /// </summary>
        public bool Listening { get { lock (_lock) return _gate is not null; } }
        public float LastRms { get; private set; }
        public string RunningText { get { lock (_lock) return _gate?.RunningText ?? ""; } }
        public int WordsHeard { get { lock (_lock) return _gate?.WordsHeard ?? 0; } }
        public double ProcessedSeconds { get { lock (_lock) return _gate?.ProcessedSeconds ?? 0; } }

        /// <summary>
        /// Handlers are attached before Start so no early buffer or failure is missed. Any throw
        /// from create or Start returns false; a mic that was stored before Start threw is still
        /// disposed later by StopMic.
        /// </summary>
        public bool StartMic(Func<IMicSource> create)
        {
            try
            {
                var mic = create();
                mic.Buffer += (samples, _) => OnAudio(samples);
                mic.Failed += _ => MicEnded();
                mic.DeviceChanged += e =>
                {
                    // Only these two device events end the phrase; any other device change is
                    // ignored.
                    if (e is MicEvent.ExclusiveEnded or MicEvent.DisplayChanged)
                        MicEnded();
                };
                lock (_lock)
                {
                    _mic = mic;
                    _lastProgress = Stopwatch.GetTimestamp();
                }
                mic.Start();
                return true;
            }
            catch (Exception ex) when (ex is not OutOfMemoryException) { return false; }
        }

        public void StopMic()
        {
            IMicSource? mic;
            // The mic is taken out under the lock but disposed outside it. Setting _micStopped
            // makes OnAudio drop any buffer that still arrives.
            lock (_lock) { mic = _mic; _mic = null; _micStopped = true; }
            mic?.Dispose();
        }

        private void MicEnded()
        {
            // Marks the mic stopped and ends the phrase with MicStopped unless another end already
            // won.
            lock (_lock) _micStopped = true;
            Stop.TrySetResult(PhraseEnd.MicStopped);
        }

        public void OnAudio(float[] mono48k)
        {
            lock (_lock)
            {
                // Counted before the stopped check; this count is what MicSilent treats as proof
                // the device is still delivering.
                _delivered += mono48k.Length;
                if (_micStopped)
                    return;
                // Resampled output accumulates and only whole batches leave; a remainder under
                // 1,600 samples waits for the next callback.
                _pending.AddRange(_resampler.Process(mono48k));
                while (_pending.Count >= Batch)
                {
                    var batch = _pending.GetRange(0, Batch).ToArray();
                    _pending.RemoveRange(0, Batch);
                    _captured += Batch;
                    // Until Listen supplies an engine, batches are kept as preroll so speech said
                    // while the engine was loading is not lost.
                    if (_engine is null)
                        _preroll.Add(batch);
                    else
                        Push(batch);
                }
            }
        }

        public void Listen(IEngine engine)
        {
            lock (_lock)
            {
                // The gate starts at the audio already captured. For example, 8 batches so far
                // give 12,800 / 16,000 = 0.8 s.
                _gate = new LiveDictationGate(_captured / (double)Rate);
                _engine = engine;
                // Preroll is replayed inside the same lock as OnAudio, so no live batch can slip
                // in ahead of older buffered ones.
                foreach (var batch in _preroll)
                    Push(batch);
                _preroll.Clear();
            }
        }

        // Called inside the lock.
        private void Push(float[] batch)
        {
            // Only valid after Listen has set both _gate and _engine; OnAudio checks _engine
            // before calling.
            LastRms = _gate!.Pushed(batch);
            _engine!.Push(Channel, batch);
        }

        public void OnUpdate(UpdateMsg update)
        {
            SilenceGate.Verdict verdict;
            lock (_lock)
            {
                // Updates arriving before Listen are ignored.
                if (_gate is null)
                    return;
                verdict = _gate.Update(update.Segments, update.ProcessedSec, update.VoiceDecidedSec, update.LastSpeechSec);
            }
            // The verdict is acted on outside the lock; any verdict not listed leaves the phrase
            // running.
            switch (verdict)
            {
                case SilenceGate.Verdict.Insert: Stop.TrySetResult(PhraseEnd.Insert); break;
                case SilenceGate.Verdict.GiveUp: Stop.TrySetResult(PhraseEnd.GiveUp); break;
                case SilenceGate.Verdict.Cap: Stop.TrySetResult(PhraseEnd.Cap); break;
            }
        }

        /// <summary>
        /// Watchdog for a dead microphone. Any new delivered samples reset the clock and return
        /// false. Otherwise it reports silence once `first` has passed if nothing was ever
        /// delivered, or once `then` has passed after the last progress. The clock first starts
        /// when StartMic runs.
        /// </summary>
        public bool MicSilent(TimeSpan first, TimeSpan then)
        {
            lock (_lock)
            {
                if (_micStopped)
                    return false;
                var now = Stopwatch.GetTimestamp();
                if (_delivered != _seen)
                {
                    _seen = _delivered;
                    _lastProgress = now;
                    return false;
                }
                return Stopwatch.GetElapsedTime(_lastProgress, now) >= (_delivered == 0 ? first : then);
            }
        }
    }

    private readonly DictationParts _parts;
    private readonly DictationTimings _timings;
    private readonly Action<string> _log;
    /// <summary>
    /// Guards _phrase, _enabled, the switch to Typing and writes to Keys.Dictating; it is a
    /// separate lock from each Phrase's own _lock.
    /// </summary>
    private readonly System.Threading.Lock _gate = new();
    private Phrase? _phrase;
    /// <summary>
    /// Bumped by every Show and HideNow; a delayed hide or hint compares it to see whether newer
    /// pill work has happened since.
    /// </summary>
    private int _pillToken;
    private bool _enabled;

    public DictationController(DictationParts parts, Action<string>? log = null, DictationTimings? timings = null)
    {
        _parts = parts ?? throw new ArgumentNullException(nameof(parts));
        _log = log ?? (_ => { });
        _timings = timings ?? new DictationTimings();
        _parts.Keys.DoubleTapped += DoubleTapped;
        // Escape goes through Cancel, so it does nothing once a phrase is Typing.
        _parts.Keys.Escaped += () => Cancel("Esc");
    }

    /// <summary>The running phrase, if any. Null once nothing is in the middle of being done.</summary>
    internal Task? Running { get { lock (_gate) return _phrase?.Task; } }

    public void Start() => SetEnabled(_parts.Enabled());

    public void SetEnabled(bool on)
    {
        // The flag is set first so DoubleTapped sees the new value. Turning off cancels the phrase
        // before the hook stops.
        lock (_gate) _enabled = on;
        if (on)
        {
            // If the hook fails to start, the failure is only logged; dictation stays enabled but
            // no taps arrive.
            if (_parts.Keys.Running)
                return;
            try
            {
                _parts.Keys.Start();
                _log("dictation: on, listening for a double-tap of Ctrl");
            }
            catch (Exception ex) when (ex is System.ComponentModel.Win32Exception or InvalidOperationException)
            {
                _log("dictation: the keyboard hook could not start: " + ex.Message);
            }
        }
        else
        {
            Cancel("turned off");
            _parts.Keys.Stop();
            _log("dictation: off");
        }
    }

    /// <summary>
    /// Cancel leaves a Typing phrase alone, so a phrase being typed may still finish. The wait is
    /// capped at 2 s and a timeout is swallowed so quitting is not blocked.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        Cancel("quit");
        _parts.Keys.Stop();
        var running = Running;
        if (running is not null)
        {
            try { await running.WaitAsync(TimeSpan.FromSeconds(2)).ConfigureAwait(false); }
            catch (TimeoutException) { }
        }
    }

    /// <summary>
    /// Target checks run outside the lock because they call out to the platform. The second lock
    /// re-checks _phrase because another tap may have started a phrase in between.
    /// </summary>
    private void DoubleTapped()
    {
        Phrase phrase;
        lock (_gate)
        {
            if (!_enabled)
                return;
            // A second double-tap in the middle of a phrase means the user wants it over.
            if (_phrase is { } live)
            {
                // A tap during Typing is ignored; earlier it cancels the phrase.
                if (live.Phase != PhrasePhase.Typing)
                    CancelLocked(live, "a second double-tap");
                return;
            }
        }

        // Each refusal flashes a message and starts nothing.
        var target = _parts.Target();
        if (_parts.RecordingBusy())
        {
            Flash("Recording in progress", target.Anchor);
            return;
        }
        if (target.PasswordField)
        {
            Flash("Can't dictate into a password field", target.Anchor);
            return;
        }
        if (target.Elevated)
        {
            Flash("Can't type into an app running as administrator", target.Anchor);
            return;
        }

        lock (_gate)
        {
            if (_phrase is not null)
                return;
            phrase = new Phrase(target.Anchor);
            _phrase = phrase;
            // Set while listening; it is cleared on cancel, when Typing begins, and in RunAsync's
            // finally block.
            _parts.Keys.Dictating = true;
            // Task is assigned inside the lock. RunAsync's finally needs the same lock to clear
            // _phrase, so Running cannot miss the task.
            phrase.Task = Task.Run(() => RunAsync(phrase));
        }
        _log("dictation: started");
    }

    /// <summary>Abandon the phrase already in progress. Leaves nothing running and writes nothing.</summary>
    private void Cancel(string why)
    {
        lock (_gate)
        {
            if (_phrase is { } live && live.Phase != PhrasePhase.Typing)
                CancelLocked(live, why);
        }
    }

    /// <summary>
    /// Caller holds _gate. Repeated calls do nothing. Completing Stop with Cancelled wakes
    /// RunAsync, which then returns without a flash, and its finally block clears _phrase.
    /// </summary>
    private void CancelLocked(Phrase phrase, string why)
    {
        if (phrase.Cancelled)
            return;
        phrase.Cancelled = true;
        phrase.Stop.TrySetResult(PhraseEnd.Cancelled);
        _parts.Keys.Dictating = false;
        phrase.StopMic();
        HideNow();
        _log("dictation: cancelled (" + why + ")");
    }

    // ── the pill ────────────────────────────────────────────────────────────

    /// <summary>Newer pill work retires an older one's scheduled hide.</summary>
    private void Show(PillState state, Anchor anchor)
    {
        Interlocked.Increment(ref _pillToken);
        _parts.Pill.Show(state, anchor);
    }

    /// <summary>
    /// Captures the current token, so the hide happens only if no Show or HideNow ran meanwhile.
    /// For example, Flash at token 5 schedules a hide; a new Show bumps the token to 6, and the old
    /// hide does nothing.
    /// </summary>
    private void HideAfter(TimeSpan delay)
    {
        var token = Volatile.Read(in _pillToken);
        _ = Task.Delay(delay).ContinueWith(
            _ => { if (Volatile.Read(in _pillToken) == token) _parts.Pill.Hide(); },
            TaskScheduler.Default);
    }

    private void HideNow() { Interlocked.Increment(ref _pillToken); _parts.Pill.Hide(); }

    private void Flash(string text, Anchor anchor)
    {
        Show(new PillState.Message(text), anchor);
        HideAfter(_timings.Flash);
    }

    // ── one phrase ──────────────────────────────────────────────────────────

    private async Task RunAsync(Phrase phrase)
    {
        IEngine? engine = null;
        Action<UpdateMsg>? onUpdated = null;
        Action<FaultMsg>? onFailed = null;
        var channelOpen = false;
        try
        {
            if (!phrase.StartMic(_parts.CreateMic))
            {
                EndWith(phrase, "Microphone unavailable");
                return;
            }
            // The "getting ready" pill appears only if, after ReadyHint, the phrase is neither
            // cancelled nor listening and no other pill work ran.
            var hintToken = Volatile.Read(in _pillToken);
            _ = Task.Delay(_timings.ReadyHint).ContinueWith(_ =>
            {
                if (!phrase.Cancelled && !phrase.Listening && Volatile.Read(in _pillToken) == hintToken)
                    Show(new PillState.GettingReady(), phrase.Anchor);
            }, TaskScheduler.Default);

            engine = await WaitForEngineAsync(phrase).ConfigureAwait(false);
            // Order matters: a cancel returns silently, a completed Stop here can only mean the
            // mic ended, and a null engine means it never became usable.
            if (phrase.Cancelled)
                return;
            if (phrase.Stop.Task.IsCompleted)
            {
                EndWith(phrase, "Microphone unavailable");
                return;
            }
            if (engine is null)
            {
                EndWith(phrase, "Transcription isn't available");
                return;
            }

            // Handlers are attached before OpenAsync; updates for other channels are filtered out.
            onUpdated = u => { if (u.Channel == Channel) phrase.OnUpdate(u); };
            onFailed = _ => phrase.Stop.TrySetResult(PhraseEnd.EngineFailed);
            engine.Updated += onUpdated;
            engine.Failed += onFailed;
            try
            {
                await engine.OpenAsync(channel: Channel, diarize: false).ConfigureAwait(false);
                channelOpen = true;
            }
            catch (Exception ex) when (ex is not OutOfMemoryException)
            {
                _log("dictation: the engine would not open a channel: " + ex.Message);
                EndWith(phrase, "Didn't catch that");
                return;
            }
            // If cancelled during open, channelOpen is already true, so the finally block still
            // closes the channel.
            if (phrase.Cancelled)
                return;

            phrase.Listen(engine);
            Show(new PillState.Listening(0, ""), phrase.Anchor);

            var end = await WatchAsync(phrase).ConfigureAwait(false);
            phrase.StopMic();

            // A cancel returns silently because CancelLocked already hid the pill.
            if (phrase.Cancelled || end == PhraseEnd.Cancelled)
                return;
            var running = phrase.RunningText;
            switch (end)
            {
                case PhraseEnd.GiveUp:
                    EndWith(phrase, "Didn't catch that");
                    return;
                case PhraseEnd.MicStopped:
                case PhraseEnd.EngineFailed:
                    // A mic stop or engine fault with words already heard still inserts them;
                    // Insert and Cap fall through to typing.
                    if (DictationText.WordCount(running) == 0)
                    {
                        EndWith(phrase, end == PhraseEnd.EngineFailed ? "Didn't catch that" : "Microphone unavailable");
                        return;
                    }
                    break;
            }

            // Nobody else may touch the words once the flush has been asked for.
            lock (_gate) { phrase.Phase = PhrasePhase.Typing; _parts.Keys.Dictating = false; }
            Show(new PillState.Typing(), phrase.Anchor);

            // After an engine fault, no flush is attempted and the live text is used as it stands.
            var final = end == PhraseEnd.EngineFailed
                ? running
                : await FinishAsync(engine, running).ConfigureAwait(false);
            // Once the flush path has run, the finally block no longer closes the channel itself.
            channelOpen = false;
            final = VocabularyAliases.ApplyToText(_parts.Aliases(), final);

            // The target is read again because focus may have moved while speaking; the text is
            // dropped if it now lands in a password field or an elevated app.
            var facts = _parts.Target();
            if (facts.PasswordField)
            {
                Flash("Can't dictate into a password field", phrase.Anchor);
                return;
            }
            if (facts.Elevated)
            {
                Flash("Can't type into an app running as administrator", phrase.Anchor);
                return;
            }

            switch (await _parts.Inserter.InsertAsync(final).ConfigureAwait(false))
            {
                case InsertResult.Empty: Flash("Didn't catch that", phrase.Anchor); break;
                case InsertResult.ClipboardBusy: Flash("Couldn't paste: the clipboard is busy", phrase.Anchor); break;
                default: HideAfter(_timings.AfterInsert); break;
            }
            // Only Insert, Cap, MicStopped and EngineFailed reach this log line; the other ends
            // return earlier.
            _log($"dictation: {Name(end)} at {phrase.ProcessedSeconds:0.0} s");
        }
        catch (Exception ex)
        {
            // Any unexpected failure is logged with its stack and clears the pill.
            _log($"dictation failed: {ex}");
            HideNow();
        }
        finally
        {
            // Runs on every exit. StopMic is repeatable, handlers are detached, an open channel is
            // closed without waiting, and _phrase is cleared only if it still refers to this
            // phrase.
            phrase.StopMic();
            if (engine is not null)
            {
                if (onUpdated is not null)
                    engine.Updated -= onUpdated;
                if (onFailed is not null)
                    engine.Failed -= onFailed;
                if (channelOpen)
                    _ = CloseQuietly(engine);
            }
            lock (_gate)
            {
                if (ReferenceEquals(_phrase, phrase)) _phrase = null;
                if (_phrase is null) _parts.Keys.Dictating = false;
            }
        }
    }

    /// <summary>
    /// Stops the mic and shows the message unless a cancel already handled the pill.
    /// </summary>
    private void EndWith(Phrase phrase, string message)
    {
        phrase.StopMic();
        if (!phrase.Cancelled)
            Flash(message, phrase.Anchor);
    }

    /// <summary>Wait for a Ready engine. Gives up when the engine is off, a recording starts or the
    /// wait runs out.</summary>
    private async Task<IEngine?> WaitForEngineAsync(Phrase phrase)
    {
        // Polls once per Tick, or wakes early when Stop completes. It returns null on cancel, a
        // completed Stop, a started recording, an Off engine or when EngineWait runs out.
        var started = Stopwatch.GetTimestamp();
        while (!phrase.Cancelled && !phrase.Stop.Task.IsCompleted)
        {
            if (_parts.RecordingBusy())
            {
                Cancel("a recording started");
                return null;
            }
            var (readiness, engine) = _parts.Engine();
            if (readiness == EngineReadiness.Ready && engine is not null)
                return engine;
            if (readiness == EngineReadiness.Off)
                return null;
            if (Stopwatch.GetElapsedTime(started) > _timings.EngineWait)
                return null;
            await Task.WhenAny(Task.Delay(_timings.Tick), phrase.Stop.Task).ConfigureAwait(false);
        }
        return null;
    }

    /// <summary>
    /// Each tick checks, in order: a completed Stop, a recording starting, a silent microphone and
    /// the wall-clock cap; it then refreshes the listening pill.
    /// </summary>
    private async Task<PhraseEnd> WatchAsync(Phrase phrase)
    {
        var listening = Stopwatch.GetTimestamp();
        while (true)
        {
            var first = await Task.WhenAny(Task.Delay(_timings.Tick), phrase.Stop.Task).ConfigureAwait(false);
            if (first == phrase.Stop.Task)
                return phrase.Stop.Task.Result;

            if (_parts.RecordingBusy())
            {
                Cancel("a recording started");
                return PhraseEnd.Cancelled;
            }
            if (phrase.MicSilent(_timings.FirstAudioWithin, _timings.SilentMicAfter))
            {
                // A microphone that begins silent is use-it-or-lose-it: once a single word has
                // arrived, what we have is what is inserted.
                if (phrase.WordsHeard > 0)
                    return PhraseEnd.MicStopped;
                // The silence check only returns true while the mic is not stopped. With no words
                // heard, the phrase is cancelled and the pill shows a mic message instead.
                lock (_gate) CancelLocked(phrase, "the microphone went silent");
                Flash("Microphone unavailable", phrase.Anchor);
                return PhraseEnd.Cancelled;
            }
            // Past WallCap, words heard end as Cap and are inserted; no words ends as GiveUp.
            if (Stopwatch.GetElapsedTime(listening) > _timings.WallCap)
                return phrase.WordsHeard > 0 ? PhraseEnd.Cap : PhraseEnd.GiveUp;

            if (!phrase.Cancelled)
                _parts.Pill.Update(new PillState.Listening(MeterLevel.Display(phrase.LastRms), Tail(phrase.RunningText)));
        }
    }

    /// <summary>
    /// Ask the engine to settle what it has. An answer that cannot arrive gets what the live
    /// partials already agreed on, so the dictation still lands. Typing always ends.
    /// </summary>
    private async Task<string> FinishAsync(IEngine engine, string running)
    {
        // Waits at most FlushDeadline for the engine's final segments and lets
        // DictationText.Choose weigh them against the live text.
        try
        {
            var result = await engine.FinishAsync(Channel).WaitAsync(_timings.FlushDeadline).ConfigureAwait(false);
            return DictationText.Choose(DictationText.Join(result.Segments), running);
        }
        catch (Exception ex) when (ex is TimeoutException or EngineFaultException or InvalidOperationException)
        {
            _log("dictation: the flush did not come back (" + ex.GetType().Name + "); typing what was heard");
            await CloseQuietly(engine).ConfigureAwait(false);
            // On timeout or fault the channel is closed and Choose gets an empty result, so the
            // text agreed by the live partials is typed.
            return DictationText.Choose("", running);
        }
    }

    /// <summary>
    /// Close errors of these two kinds are swallowed; any other exception still propagates.
    /// </summary>
    private static async Task CloseQuietly(IEngine engine)
    {
        try { await engine.CloseAsync(Channel).ConfigureAwait(false); }
        catch (Exception ex) when (ex is EngineFaultException or InvalidOperationException) { }
    }

    /// <summary>
    /// Keeps only the last 40 characters for the pill; a 50-character running text shows its final
    /// 40.
    /// </summary>
    internal static string Tail(string text) => text.Length <= 40 ? text : text[^40..];

    private static string Name(PhraseEnd end) => end switch
    {
        PhraseEnd.Insert => "inserted",
        PhraseEnd.Cap => "capped",
        PhraseEnd.MicStopped => "microphone stopped, inserted",
        PhraseEnd.EngineFailed => "engine failed, inserted",
        _ => end.ToString(),
    };
}
