using System.Buffers;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO.Pipes;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Channels;
using AlviVik.Core.Transcript;
using AlviVik.Engine;
using Channel = System.Threading.Channels.Channel;

namespace AlviVik.EngineHost;

/// <summary>
/// The host's whole life: one pipe, many recording streams.
///
/// <para>The models load once, when the app first asks. Every dictation and
/// every meeting after that adds only its own streams on top of them, so one
/// can be recorded while the mic is being dictated into.</para>
///
/// <para>Floors that keep a broken recording visible rather than committed:</para>
/// <list type="bullet">
/// <item>A channel that fails is answered with a fault and closed; the other
/// channels, the models, and the pipe are untouched.</item>
/// <item>The tick holds back updates for a channel busy past <see cref="HostTimings.StallAfter"/>,
/// so a native call that never returns is not republished as a healthy,
/// lagging stream.</item>
/// </list>
/// </summary>
internal sealed class HostSession
{
    private readonly Stream pipe;
    private readonly Func<LoadMsg, LoadResult> load;
    private readonly Func<IReadOnlyList<string>> vocabulary;
    private readonly Action<string> log;
    private readonly HostTimings timings;

    /// <summary>
    /// Unbounded with a single reader: Send never waits, and only WriteLoopAsync drains the queue,
    /// so frames leave in the order they were sent. After TryComplete, TryWrite fails and the frame
    /// is dropped.
    /// </summary>
    private readonly Channel<(FrameType Type, object Payload)> outbox =
        Channel.CreateUnbounded<(FrameType, object)>(new UnboundedChannelOptions { SingleReader = true });
    private readonly CancellationTokenSource end = new();
    /// <summary>
    /// Guards open, live, droppedPushLogged, loading, native, vad, ready and ended.
    /// </summary>
    private readonly Lock gate = new();

    /// <summary>
    /// open holds channels still taking audio, by name. live holds channels whose threads still
    /// run, including ones that are finishing or have failed.
    /// </summary>
    private readonly Dictionary<string, HostChannel> open = [];
    private readonly List<HostChannel> live = [];
    /// <summary>
    /// Names already logged as dropped. The entry is cleared when that name opens, so each new life
    /// logs its first dropped chunk once.
    /// </summary>
    private readonly HashSet<string> droppedPushLogged = [];

    private Task? loading;
    private INativeSpeech? native;
    private AlviVik.Core.Dictation.SileroModel? vad;
    private ReadyMsg? ready;
    private bool ended;

    internal HostTimings Timings => this.timings;

    public HostSession(
        Stream pipe,
        Func<LoadMsg, LoadResult> load,
        Func<IReadOnlyList<string>> vocabulary,
        Action<string> log,
        HostTimings? timings = null)
    {
        this.pipe = pipe;
        this.load = load;
        this.vocabulary = vocabulary;
        this.log = log;
        this.timings = timings ?? new();
    }

    // --- The pipe ---

    /// <summary>
    /// Runs until the app closes the pipe, the pipe breaks, or a frame is
    /// broken. Every open channel is closed on the way out, and the engine is
    /// released once their threads have stopped.
    /// </summary>
    public async Task RunAsync()
    {
        // The writer and ticker start before reading, so Ready and updates can go out as soon as
        // frames arrive.
        Task writing = Task.Run(this.WriteLoopAsync);
        Task ticking = Task.Run(this.TickLoopAsync);
        try
        {
            await this.ReadLoopAsync().ConfigureAwait(false);
        }
        finally
        {
            // Shutdown runs on every exit from the read loop, including exceptions it does not
            // catch.
            await this.ShutdownAsync(writing, ticking).ConfigureAwait(false);
        }
    }

    /// <summary>Writes one diagnostic frame; safe from any thread.</summary>
    internal void Log(string message) => this.log(message);

    /// <summary>
    /// Queues one frame for the writer. Frames from one channel stay in order,
    /// because every one of them is written by the same task.
    /// </summary>
    internal void Send(FrameType type, object payload) =>
        this.outbox.Writer.TryWrite((type, payload));

    /// <summary>
    /// Answers with a fault and changes nothing else: other channels keep
    /// recording, the models stay loaded, and the app decides what to show for
    /// the channel that named this one.
    /// </summary>
    internal void SendFault(FaultMsg fault)
    {
        this.log($"fault {fault.Kind}: {fault.Message}");
        this.Send(FrameType.Fault, fault);
    }

    /// <summary>One channel's engine or inference call failed; close just that channel.</summary>
    internal void ChannelFailed(HostChannel channel, Exception error)
    {
        lock (this.gate)
        {
            // Removed only while the name still maps to this channel, so a channel reopened under
            // the same name after a finish is not dropped.
            if (this.open.TryGetValue(channel.Name, out var current) && ReferenceEquals(current, channel))
                this.open.Remove(channel.Name);
        }
        // The channel stays in live; ChannelEnded removes it once its thread's finally runs.
        this.log($"channel {channel.Name} failed: {error}");
        this.SendFault(EngineFault.Classify(error));
    }

    internal void ChannelEnded(HostChannel channel)
    {
        lock (this.gate) this.live.Remove(channel);
    }

    // --- Inbound ---

    private async Task ReadLoopAsync()
    {
        try
        {
            while (true)
            {
                var (type, payload) = await PipeProtocol.ReadAsync(this.pipe, this.end.Token).ConfigureAwait(false);
                switch (type)
                {
                    case FrameType.Load:
                        this.OnLoad(PipeProtocol.Deserialize<LoadMsg>(payload));
                        break;
                    case FrameType.Open:
                        this.OnOpen(PipeProtocol.Deserialize<OpenMsg>(payload));
                        break;
                    case FrameType.Push:
                        this.OnPush(payload);
                        break;
                    case FrameType.Finish:
                        this.OnFinish(PipeProtocol.Deserialize<FinishMsg>(payload).Channel);
                        break;
                    case FrameType.Close:
                        this.OnClose(PipeProtocol.Deserialize<CloseMsg>(payload).Channel);
                        break;
                    default:
                        this.log($"ignored a {type} frame from the app");
                        break;
                }
            }
        }
        catch (OperationCanceledException) when (this.end.IsCancellationRequested)
        {
            this.log("pipe write failed; ending the session");
        }
        catch (EndOfStreamException) { this.log("pipe closed"); }
        catch (IOException ex) { this.log("pipe broke: " + ex.Message); }
        catch (ObjectDisposedException) { this.log("pipe disposed"); }
        catch (Exception ex) when (ex is InvalidDataException or JsonException)
        {
            this.log("the app sent a broken frame; ending the session: " + ex.Message);
        }
    }

    private void OnLoad(LoadMsg msg)
    {
        lock (this.gate)
        {
            // A duplicate's own message is ignored. It gets whatever Ready the first load
            // produced, and nothing if shutdown discarded it.
            if (this.loading is not null)
            {
                // A duplicate Load answers from the one load already running;
                // it is never a second model load.
                this.loading.ContinueWith(_ =>
                {
                    var r = this.ready;
                    if (r is not null) this.Send(FrameType.Ready, r);
                }, TaskScheduler.Default);
                return;
            }
            // LongRunning gives the model load its own thread, so the read loop keeps serving
            // frames meanwhile.
            this.loading = Task.Factory.StartNew(
                () => this.RunLoad(msg), CancellationToken.None, TaskCreationOptions.LongRunning,
                TaskScheduler.Default);
        }
    }

    private void RunLoad(LoadMsg msg)
    {
        LoadResult result;
        // Any exception from the loader becomes a failed Ready, so the app always gets an answer.
        try { result = this.load(msg); }
        catch (Exception ex)
        {
            this.log($"load threw: {ex}");
            result = new(null, new(false, false,
                [EngineProblems.CouldNotStart(ex.Message)], 0, "", null, false), null);
        }

        lock (this.gate)
        {
            // Shutdown raced the load: do not keep a model nobody will close.
            if (this.ended)
            {
                result.Native?.Dispose();
                return;
            }
            this.native = result.Native;
            // The VAD is kept only when an engine loaded.
            this.vad = result.Native is null ? null : result.Vad;
            // Set before the load task completes, so a duplicate Load's continuation sees it.
            this.ready = result.Ready;
        }
        this.log(string.Create(CultureInfo.InvariantCulture,
            $"ready transcribing={result.Ready.Transcribing} diarizing={result.Ready.Diarizing} "
            + $"backend={result.Ready.Backend} device={result.Ready.Device} "
            + $"vramUsedMiB={result.Ready.VramUsedMiB} problems=[{string.Join(" | ", result.Ready.Problems)}]"));
        this.Send(FrameType.Ready, result.Ready);
    }

    private void OnOpen(OpenMsg msg)
    {
        // An unknown name is answered with a fault and registers nothing.
        if (PipeProtocol.ChannelName(SafeChannelByte(msg.Channel)) is null)
        {
            this.SendFault(new("runtime", $"unknown channel \"{msg.Channel}\""));
            return;
        }

        // Captured before the lock.
        var vocab = this.vocabulary();
        HostChannel channel;
        ChannelVoice? voice;
        lock (this.gate)
        {
            // An Open before Ready, or after a failed load, is answered with a fault.
            if (this.native is null)
            {
                this.SendFault(new("runtime", "The engine has not loaded the models."));
                return;
            }
            if (this.open.ContainsKey(msg.Channel))
            {
                this.SendFault(new("runtime", $"channel {msg.Channel} is already open"));
                return;
            }
            var watch = new NativeWatch();
            // Only dictation gets its own voice activity detector.
            voice = msg.Channel == "dict" && this.vad is not null
                ? new(this.vad, msg.Channel, this.log)
                : null;
            ChannelEngine engine;
            try
            {
                // "dict" never diarizes, whatever the Open asked.
                var diarize = msg.Diarize && msg.Channel != "dict";
                // Wrapped so every native call, including the stream opens inside this
                // constructor, runs under the channel's watch.
                engine = new(msg.Channel, new WatchedNative(this.native, watch), diarize,
                    vocab, ChannelEngine.DefaultBoost, this.log, voice is null ? null : voice.Feed);
            }
            catch (Exception ex)
            {
                // A failed open registers nothing; the other channels are untouched.
                this.log($"open {msg.Channel} failed: {ex}");
                this.SendFault(EngineFault.Classify(ex));
                return;
            }
            channel = new(this, msg.Channel, engine, watch, voice);
            // Registered in both maps under the gate before the thread starts, so pushes and ticks
            // can see it at once.
            this.open[msg.Channel] = channel;
            this.live.Add(channel);
            this.droppedPushLogged.Remove(msg.Channel);
        }
        this.log(string.Create(CultureInfo.InvariantCulture,
            $"open {msg.Channel} diarize={msg.Diarize} phrases="
            + $"{vocab.Count}{(voice is null ? "" : " voice=silero")}"));
        channel.Start();
    }

    private void OnPush(ReadOnlyMemory<byte> payload)
    {
        // Decoded outside the gate.
        var (channelByte, samples) = PipeProtocol.DecodePush(payload);
        var name = PipeProtocol.ChannelName(channelByte);
        HostChannel? channel = null;
        lock (this.gate)
        {
            // A chunk in flight when a channel closes, and audio for a channel
            // that never reached Ready, are both expected and not an error.
            if (name is not null && this.open.TryGetValue(name, out var current))
                channel = current;
            else if (this.droppedPushLogged.Add(name ?? channelByte.ToString(CultureInfo.InvariantCulture)))
                this.log($"dropping audio for channel "
                    + $"{name ?? channelByte.ToString(CultureInfo.InvariantCulture)}, which is not open");
        }
        // Outside the gate: pushing can block on a busy engine stream, and the
        // read loop must stay free to service the other channels.
        channel?.Push(samples);
    }

    /// <summary>
    /// Stops accepting a channel's audio and closes it once its backlog has
    /// been returned as final. The id is freed immediately, so the finishing
    /// channel does not hold up the next meeting.
    /// </summary>
    private void OnFinish(string name)
    {
        HostChannel? channel;
        lock (this.gate)
        {
            // Removed from open first, so later pushes are dropped and the name can reopen. The
            // channel stays live until its thread ends.
            if (this.open.Remove(name, out channel))
                channel.RequestFinish();
        }
        // A Finish for an unknown name gets a fault, but a Close for one is only logged.
        if (channel is null)
        {
            this.SendFault(new("runtime", $"finish for channel {name}, which is not open"));
            return;
        }
        this.log($"finish {name}");
    }

    private void OnClose(string name)
    {
        lock (this.gate)
        {
            if (this.open.Remove(name, out var channel))
                channel.RequestClose();
        }
        this.log($"close {name}");
    }

    // --- Outbound ---

    private async Task WriteLoopAsync()
    {
        try
        {
            // Ends once TryComplete has been called and the queue has drained.
            await foreach (var (type, payload) in this.outbox.Reader.ReadAllAsync().ConfigureAwait(false))
                await PipeProtocol.WriteAsync(this.pipe, type, payload).ConfigureAwait(false);
        }
        // The app went away while a frame was in flight; there is nobody to
        // report to, and shutdown proceeds exactly as for a normal close.
        catch (Exception ex) when (ex is IOException or ObjectDisposedException)
        {
            // Cancelling end stops the read and tick loops. Frames sent after this stay unwritten.
            await this.end.CancelAsync().ConfigureAwait(false);
        }
    }

    // --- Time ---

    private async Task TickLoopAsync()
    {
        // Each tick copies live under the gate and ticks outside it, so a slow Tick never holds up
        // OnPush or OnOpen.
        using var timer = new PeriodicTimer(this.timings.Tick);
        try
        {
            while (await timer.WaitForNextTickAsync(this.end.Token).ConfigureAwait(false))
            {
                HostChannel[] snapshot;
                lock (this.gate) snapshot = [.. this.live];
                // One timestamp serves every channel in this tick.
                var now = Stopwatch.GetTimestamp();
                foreach (var channel in snapshot)
                    channel.Tick(now);
            }
        }
        catch (OperationCanceledException) { /* shutdown */ }
    }

    // --- Shutdown ---

    /// <summary>
    /// Closes every channel and releases the engine once their threads have
    /// stopped.
    ///
    /// <para>Channels are not disposed while their threads may still be inside
    /// a native call; the engine is left to process exit instead.</para>
    /// </summary>
    private async Task ShutdownAsync(Task writing, Task ticking)
    {
        HostChannel[] snapshot;
        lock (this.gate)
        {
            // Set under the gate that RunLoad checks, so a load finishing later disposes its own
            // model.
            this.ended = true;
            snapshot = [.. this.live];
            // Emptying open makes later pushes and finishes find nothing.
            this.open.Clear();
        }
        foreach (var channel in snapshot)
            channel.RequestClose();

        // One overall deadline, not a full join per channel.
        var start = Stopwatch.GetTimestamp();
        var freed = true;
        foreach (var channel in snapshot)
        {
            // e.g. with an ExitJoin of 2 s, where the first join took 1.5 s, the next gets 0.5 s.
            // Once the budget is spent, Join(0) only checks whether the thread has ended.
            var remaining = this.timings.ExitJoin - Stopwatch.GetElapsedTime(start);
            if (!channel.Join(remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero))
                freed = false;
        }

        if (freed)
        {
            lock (this.gate)
            {
                // Disposed only when every thread joined, so no native call can still be running
                // on the models.
                this.native?.Dispose();
                this.native = null;
            }
            this.log("engine released");
        }
        else
        {
            // Leaked rather than destroyed: exiting with the process is the
            // only safe way to release a model that native code is still
            // using, and this is an exit path.
            this.log("a channel thread did not stop; leaving the engine to process exit");
        }

        // Completed after the joins, so finals the channels queued while closing are still
        // written.
        this.outbox.Writer.TryComplete();
        await this.end.CancelAsync().ConfigureAwait(false);
        // Waits at most ExitJoin for the writer and ticker, then returns either way.
        await Task.WhenAny(Task.WhenAll(writing, ticking), Task.Delay(this.timings.ExitJoin))
            .ConfigureAwait(false);
    }

    private static byte SafeChannelByte(string channel)
    {
        // A rejected name becomes 255 instead of an exception.
        try { return PipeProtocol.ChannelByte(channel); }
        catch (ArgumentException) { return 255; }
    }
}

/// <summary>One channel's own state, its thread, and the floors around it.</summary>
internal sealed class HostChannel
{
    private readonly HostSession session;
    private readonly ChannelEngine engine;
    private readonly NativeWatch watch;

    // Set only for dictation; meetings keep the post-hoc policy.
    private readonly ChannelVoice? voice;

    private readonly HostTimings timings;
    private readonly Thread thread;
    /// <summary>
    /// A finish or close request wakes the thread at once rather than after PumpInterval. A Set
    /// made during a pump is kept for the next wait.
    /// </summary>
    private readonly AutoResetEvent wake = new(false);
    private readonly Lock sendGate = new();
    private readonly long openedAt = Stopwatch.GetTimestamp();

    /// <summary>
    /// Written by the read loop and read by the channel thread.
    /// </summary>
    private volatile bool finishRequested;
    private volatile bool closeRequested;
    /// <summary>
    /// Guarded by sendGate. Once true, no Update and no second Final is sent.
    /// </summary>
    private bool done;

    // Progress, always read under sendGate so one update carries a mutually
    // consistent snapshot of text and counters.
    private IReadOnlyList<Segment> segments = Array.Empty<Segment>();
    private IReadOnlyList<SpeakerTurn> turns = Array.Empty<SpeakerTurn>();
    private double processed;
    private double? voiceDecided;
    private double? lastSpeech;

    /// <summary>
    /// Both sent markers start at -1, so the first due tick always counts as changed.
    /// </summary>
    private int version;
    private int sentVersion = -1;
    private double sentBacklog = -1;
    private long lastSent;

    public HostChannel(
        HostSession session,
        string name,
        ChannelEngine engine,
        NativeWatch watch,
        ChannelVoice? voice = null)
    {
        this.session = session;
        this.engine = engine;
        this.watch = watch;
        this.voice = voice;
        this.timings = session.Timings;
        this.Name = name;
        // A background thread, so one stuck in a native call does not keep the process alive.
        this.thread = new(this.Run)
        {
            IsBackground = true,
            Name = "engine " + name,
        };
    }

    public string Name { get; }
    public void Start() => this.thread.Start();

    /// <summary>Called on the read loop; returns at once during shutdown.</summary>
    public void Push(float[] samples)
    {
        // A push racing the engine's disposal is dropped.
        try { this.engine.Push(samples); }
        catch (InvalidOperationException) { /* disposed */ }
    }

    public void RequestFinish()
    {
        this.finishRequested = true;
        this.wake.Set();
    }

    public void RequestClose()
    {
        this.closeRequested = true;
        this.wake.Set();
    }

    /// <summary>Bounded by the caller's budget so one busy channel cannot hold shutdown.</summary>
    public bool Join(TimeSpan timeout) => this.thread.Join(timeout);

    /// <summary>
    /// Sends a progress update if one is due. A channel stuck in a native
    /// call past <see cref="HostTimings.StallAfter"/> sends nothing instead of
    /// republishing the same text, and a channel already done sends nothing.
    /// </summary>
    public void Tick(long now)
    {
        lock (this.sendGate)
        {
            if (this.done) return;
            // A channel stuck in a native call sends nothing at all, not even a heartbeat.
            if (this.watch.Stalled(now) > this.timings.StallAfter)
                return;

            var backlog = this.engine.BacklogSec;
            // Before the first send, elapsed counts from when the channel opened.
            var elapsed = Stopwatch.GetElapsedTime(
                this.lastSent == 0 ? this.openedAt : this.lastSent, now);
            // Backlog is compared exactly, so any change at all counts.
            var changed = this.version != this.sentVersion || backlog != this.sentBacklog;
            // e.g. with a 200 ms UpdateInterval and a 1 s Heartbeat, a changing channel sends at
            // most five updates a second and an idle one sends one.
            if (this.lastSent != 0 && elapsed < this.timings.UpdateInterval) return;
            if (!changed && elapsed < this.timings.Heartbeat) return;

            this.session.Send(FrameType.Update, new UpdateMsg(
                this.Name, this.segments, this.turns, backlog,
                this.processed, this.voiceDecided, this.lastSpeech));
            this.sentVersion = this.version;
            this.sentBacklog = backlog;
            this.lastSent = now;
        }
    }

    // --- The thread ---

    private void Run()
    {
        try
        {
            // Close is checked before finish on every turn, so it wins.
            while (!this.closeRequested)
            {
                if (this.finishRequested)
                {
                    this.FinishNow();
                    return;
                }

                // Only advertise new text when it exists.
                if (this.engine.Pump() > 0)
                    this.Publish(this.engine.Snapshot());
                // The wait is bounded, so audio pushed without a wake still gets pumped within
                // PumpInterval.
                this.wake.WaitOne(this.timings.PumpInterval);
            }
        }
        catch (Exception ex)
        {
            // done is set before the fault is reported, so no later tick sends an update for a
            // failed channel.
            lock (this.sendGate) this.done = true;
            this.session.ChannelFailed(this, ex);
        }
        finally
        {
            // Also reached on a normal close and after FinishNow returns.
            lock (this.sendGate) this.done = true;
            // Closing is the last step and happens only here, once the native
            // streams are no longer in use; nothing else may free them.
            try { this.engine.Dispose(); }
            catch (Exception ex) { this.session.Log("closing channel " + this.Name + "'s streams failed: " + ex.Message); }
            // Leaves live only after its streams are closed.
            this.session.ChannelEnded(this);
        }
    }

    private void FinishNow()
    {
        // The backlog is drained and published step by step. A close during the drain ends it
        // without a Final.
        while (!this.closeRequested && this.engine.BacklogSec > 0)
        {
            this.engine.Pump();
            this.Publish(this.engine.Snapshot());
        }
        if (this.closeRequested) return;

        // Finish runs outside sendGate, so ticks can still send updates until done is set below.
        var (finalSegments, finalTurns) = this.engine.Finish();
        lock (this.sendGate)
        {
            if (this.done) return;
            this.done = true;
            this.session.Send(FrameType.Final, new FinalMsg(this.Name, finalSegments, finalTurns));
        }
        this.session.Log(string.Create(CultureInfo.InvariantCulture,
            $"final {this.Name}: {finalSegments.Count} words, {finalTurns.Count} turns"));
    }

    private void Publish((IReadOnlyList<Segment> Segments, IReadOnlyList<SpeakerTurn> Turns) snapshot)
    {
        lock (this.sendGate)
        {
            this.segments = snapshot.Segments;
            this.turns = snapshot.Turns;
            // processed is captured with the segments, so one update carries both.
            this.processed = this.engine.FedSec;
            if (this.voice is not null)
            {
                this.voiceDecided = this.voice.Summary.DecidedUntil;
                this.lastSpeech = this.voice.Summary.LastSpeech;
            }
            // The new version makes the next due tick send.
            this.version++;
        }
    }
}

/// <summary>
/// One dictation's own Silero segmenter and its attribution. Created when
/// the OPEN names the one channel that needs it, and shared with nothing: every
/// other channel is a meeting with post-hoc attribution.
/// </summary>
internal sealed class ChannelVoice
{
    private readonly string channel;
    private readonly Action<string> log;
    private readonly AlviVik.Core.Dictation.VoiceActivity activity;
    private bool failed;

    public ChannelVoice(
        AlviVik.Core.Dictation.SileroModel model,
        string channel,
        Action<string> log)
    {
        this.channel = channel;
        this.log = log;
        this.activity = new(model, 0.5f, 0.35f);
        this.Summary = new();
    }

    public AlviVik.Core.Dictation.VoiceSummary Summary { get; }

    /// <summary>
    /// A broken detector costs its channel its attribution and nothing else:
    /// the text it is producing is unaffected.
    /// </summary>
    public void Feed(float[] chunk)
    {
        // Once failed, the detector stays off for the rest of this channel's life.
        if (this.failed) return;
        // OutOfMemoryException is not absorbed and reaches the caller.
        try
        {
            foreach (var decision in this.activity.Ingest(chunk))
                this.Summary.Add(decision);
        }
        catch (Exception ex) when (ex is not OutOfMemoryException)
        {
            this.failed = true;
            this.log($"voice activity on {this.channel} failed, off for this phrase: {ex.Message}");
        }
    }
}

/// <summary>
/// Times one in-flight native call so a caller can tell a channel that is
/// working from one stuck inside a call that will not return.
/// </summary>
internal sealed class NativeWatch
{
    // Ticks since Stopwatch's epoch, or zero when nothing is in flight. Read
    // by the tick thread while another thread works; Volatile keeps each read
    // and write whole on ARM64 and x64 alike.
    private long inCallSince;

    public void Enter() => Volatile.Write(ref this.inCallSince, Stopwatch.GetTimestamp());
    public void Exit() => Volatile.Write(ref this.inCallSince, 0);

    /// <summary>How long the current call has been running, or zero when idle.</summary>
    public TimeSpan Stalled(long now)
    {
        // Read once, so the idle check and the elapsed time come from the same value.
        var since = Volatile.Read(ref this.inCallSince);
        return since == 0 ? TimeSpan.Zero : Stopwatch.GetElapsedTime(since, now);
    }
}

/// <summary>
/// Wraps one channel's streams in <see cref="NativeWatch"/>, so the OPEN that
/// creates them is covered too. Disposal stays a no-op: the channel owns the
/// streams it created, and the host owns the handle that made them.
/// </summary>
internal sealed class WatchedNative(INativeSpeech inner, NativeWatch watch)
    : INativeSpeech, IDisposable
{
    /// <summary>
    /// The open itself is timed, then the stream is wrapped so its calls are timed too.
    /// </summary>
    public IAsrStream OpenAsr(IReadOnlyList<string> phrases, float boost) =>
        new Asr(this.Timed(() => inner.OpenAsr(phrases, boost)), watch);

    public IDiarStream OpenDiar() => new Diar(this.Timed(inner.OpenDiar), watch);

    /// <summary>
    /// Does nothing: the inner speech object belongs to the host.
    /// </summary>
    public void Dispose() { }

    private T Timed<T>(Func<T> call)
    {
        watch.Enter();
        try { return call(); }
        finally { watch.Exit(); }
    }

    private sealed class Asr(IAsrStream inner, NativeWatch watch) : IAsrStream
    {
        public void Push(ReadOnlySpan<float> pcm16k)
        {
            watch.Enter();
            try { inner.Push(pcm16k); } finally { watch.Exit(); }
        }

        // Each adapter batch is materialized while the watch is running, so no
        // lazy work can leak out of it.
        public IEnumerable<AsrResult> Drain()
        {
            watch.Enter();
            // ToList forces the whole batch while the watch runs.
            try { return inner.Drain().ToList(); } finally { watch.Exit(); }
        }

        public void Finish()
        {
            watch.Enter();
            try { inner.Finish(); } finally { watch.Exit(); }
        }

        public void Dispose() => inner.Dispose();
    }

    private sealed class Diar(IDiarStream inner, NativeWatch watch) : IDiarStream
    {
        /// <summary>
        /// The counters are not timed.
        /// </summary>
        public long FrameCount => inner.FrameCount;
        public long ProbsStart => inner.ProbsStart;

        public void Push(ReadOnlySpan<float> pcm16k)
        {
            watch.Enter();
            try { inner.Push(pcm16k); } finally { watch.Exit(); }
        }

        public int CopyProbs(Span<float> destination)
        {
            watch.Enter();
            try { return inner.CopyProbs(destination); } finally { watch.Exit(); }
        }

        public void Finish()
        {
            watch.Enter();
            try { inner.Finish(); } finally { watch.Exit(); }
        }

        public void Dispose() => inner.Dispose();
    }
}

/// <summary>
/// The host's own GPU memory: the process's VRAM where the driver reports it,
/// else the device's used memory measured against what was already resident
/// when the meter opened.
/// </summary>
internal sealed class HostVram : IDisposable
{
    private const double GiB = 1024d * 1024 * 1024;

    private readonly AlviVik.Platform.VramMeter? meter;
    private readonly long? baselineMiB;
    private readonly int pid = Environment.ProcessId;

    public string Source { get; private set; } = "none";

    private HostVram(AlviVik.Platform.VramMeter? meter)
    {
        this.meter = meter;
        // The baseline is the device's usage when the meter opens; later device readings count
        // only growth past it.
        this.baselineMiB = meter?.DeviceUsedMiB();
    }

    public static HostVram Open(int gpu) =>
        new(AlviVik.Platform.VramMeter.Open(gpu));

    public int UsedMiB()
    {
        if (this.meter is null) return 0;

        // A per-process reading is preferred. Source records which path the last call took.
        if (this.meter.ProcessUsedMiB(this.pid) is { } process)
        {
            this.Source = "process";
            return (int)process;
        }
        if (this.meter.DeviceUsedMiB() is { } device && this.baselineMiB is { } baseline)
        {
            this.Source = "device-delta";
            // e.g. baseline 1200 MiB and device 3400 MiB give 2200. A reading below the baseline
            // gives 0.
            return (int)Math.Max(0, device - baseline);
        }
        this.Source = "none";
        return 0;
    }

    public double? FreeGb()
    {
        if (this.meter?.DeviceFreeBytes() is not { } free) return null;
        // Bytes to GiB, e.g. 4294967296 bytes gives 4.0.
        return free / GiB;
    }

    public void Dispose() => this.meter?.Dispose();
}
