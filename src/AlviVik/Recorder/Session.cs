using System.Threading.Channels;
using AlviVik.Audio;
using AlviVik.Core.Licensing;
using AlviVik.Core.Panel;
using AlviVik.Core.Screen;
using AlviVik.Core.Store;
using AlviVik.Core.Text;
using AlviVik.Core.Transcript;
using AlviVik.Engine;
using EngineMsg = AlviVik.Engine.UpdateMsg;
using EngineFault = AlviVik.Engine.FaultMsg;

namespace AlviVik.App.Recorder;

/// <summary>
/// One recording from the key that starts it to the files it leaves. Everything the recorder
/// promises is here— microphone and system audio together, six hours, five minutes
/// free, disk guards, sleep fails safe. The caller takes one of these,
/// uses it, and gets a <see cref="SessionResult"/> back.
/// </summary>
public sealed class Session
{
    /// <summary>The only caveat a session adds for itself.</summary>
    public const string SystemAudioOnSpeakersCaveat =
        "System audio was not captured: playback was on the speakers, where the microphone "
        + "already records it.";

    /// <summary>
    /// What the free version says in every note it saves. It is the same in every note,
    /// because the limit is the same wall.
    /// </summary>
    public const string FreeLimitCaveat =
        "Recording stopped at the five-minute limit of the free version. The audio and "
        + "transcript up to that point were saved in full.";

    /// <summary>The caveat a microphone that opened and then said nothing earns.</summary>
    public const string NoMicAudioCaveat = "The microphone delivered no audio.";

    /// <summary>
    /// The caveat a microphone does earn when it delivered only digital silence — its input
    /// muted, or Windows turned away the privacy switch.
    /// </summary>
    public const string DigitalSilenceCaveat =
        "The microphone delivered only digital silence — it may be muted, or AlviVik may "
        + "not have microphone access.";

    /// <summary>
    /// The caveat the six-hour ceiling writes into a note. The two ceilings are
    /// deliberately different: five minutes is the wall the free edition puts up; six hours
    /// is a guard for a recording nobody noticed was still running.
    /// </summary>
    public const string SixHourCaveat = "Recording stopped at the six-hour limit. Everything up to that point was saved.";

    /// <summary>
    /// The caveat the disk floor writes into a note. The audio written so far is kept;
    /// the recording simply stops.
    /// </summary>
    public const string DiskNearlyFullCaveat = "Recording stopped because the disk was nearly full.";

    /// <summary>
    /// The caveat an unclean sleep writes. The part file has no committed length, so
    /// what reaches disk is exactly what was written before the machine slept— the fail-safe.
    /// </summary>
    public const string SleepCaveat = "Recording stopped when the PC went to sleep.";

    /// <summary>The caveat an engine that died in the middle writes.</summary>
    public static string TranscriptionStoppedCaveat(double atSeconds, string reason) =>
        $"Transcription stopped at {Timecode.Format(atSeconds)}: {TrimReason(reason)}. The audio is complete.";

    /// <summary>
    /// Why the system capture did not happen: the note says so, the mixer stops
    /// waiting, and the microphone recording continues.
    /// </summary>
    public static string SystemAudioNotCapturedCaveat(string reason) =>
        "System audio was not captured: " + TrimReason(reason) + ".";

    /// <summary>
    /// System audio lost mid-recording, while the microphone recording stands.
    /// </summary>
    public static string SystemAudioStoppedCaveat(double atSeconds, string reason) =>
        $"System audio stopped at {Timecode.Format(atSeconds)}: {TrimReason(reason)}.";

    public const string TranscriptionStoppedNotice = "Transcription stopped. The audio is still recording.";

    /// <summary>
    /// A disk that turns out to be full while a recording is forming. The audio
    /// written so far stays— the recorder's own rule— and the recording ends.
    /// </summary>
    public const string DiskFullAtSave = "Couldn't save: the disk is full. The recording is safe and will be saved when there is space.";

    /// <summary>What the panel says when there is no microphone to hold.</summary>
    public const string NoMicrophoneMessage = "No microphone found. Connect one, or choose an input in Settings › System › Sound.";

    /// <summary>The disk the recorder needs before it starts— one GB.</summary>
    public const long StartMinimumFreeBytes = 1024L * 1024 * 1024;

    /// <summary>The disk below which a recording in progress stops.</summary>
    public const long RecordingMinimumFreeBytes = 200L * 1024 * 1024;

    const long Mebibyte = 1024L * 1024;
    const double SampleRate = 48000;
    const int AnalysisBatch = 1600;
    const float SilenceThreshold = 0.06f;
    const double ShortestRecording = 0.25;
    const string MicChannel = "mic";
    const string SysChannel = "sys";

    /// <summary>Caveats a session adds for itself, the ones a note cannot be refused over.</summary>
    public static readonly IReadOnlySet<string> ExpectedCaveats = new HashSet<string>(StringComparer.Ordinal)
    {
        SystemAudioOnSpeakersCaveat,
    };

    /// <summary>The ceiling on a single recording.</summary>
    public static readonly TimeSpan SixHours = TimeSpan.FromHours(6);

    /// <summary>How often the free disk space is looked at while recording.</summary>
    public static readonly TimeSpan DiskCheckInterval = TimeSpan.FromSeconds(10);

    /// <summary>How often the recording's maintenance runs.</summary>
    public static readonly TimeSpan TickInterval = TimeSpan.FromSeconds(1);

    readonly IAudioSourceFactory _sources;
    readonly IEngine _engine;
    readonly IClock _clock;
    readonly RecorderPaths _paths;
    readonly IAacEncoder _aac;
    readonly IDiskSpace _disk;
    readonly IPowerEvents _power;
    readonly SessionOptions _options;
    readonly double? _limit;
    /// <summary>
    /// Three locks. _gate holds the phase, stop, caveats, sources and engine state. _audio holds
    /// the mixer, WAV and screen. _text holds the transcript and overrides. Code holding _audio
    /// takes _gate inside it (Queue, AddCaveat). Never take _audio while holding _gate.
    /// </summary>
    readonly Lock _gate = new();
    readonly Lock _audio = new();
    readonly Lock _text = new();
    readonly List<string> _caveats = [];
    readonly MicReopenPolicy _micPolicy = new();
    /// <summary>
    /// Unbounded, so TryWrite from the audio callback never waits on the engine. It only refuses
    /// once the writer is completed.
    /// </summary>
    readonly System.Threading.Channels.Channel<(string Channel, float[] Data)> _toEngine =
        System.Threading.Channels.Channel.CreateUnbounded<(string, float[])>(new() { SingleReader = true });
    /// <summary>
    /// Continuations run off the thread that sets the result, so a caller's await never resumes
    /// inside TrySetResult.
    /// </summary>
    readonly TaskCompletionSource<SessionResult> _completion =
        new(TaskCreationOptions.RunContinuationsAsynchronously);
    /// <summary>
    /// Null means the microphone delivered and the WAV opened. A string is the refusal to report.
    /// </summary>
    readonly TaskCompletionSource<string?> _micReady = new(TaskCreationOptions.RunContinuationsAsynchronously);

    // The state the recorder shows, and whether the caller's key-up has met it.
    SessionPhase _phase = new SessionPhase.Idle();
    Task<SessionResult>? _stopping;
    bool _stopWhenStarted;
    TimeSpan? _stoppedAfter;
    string? _notice;

    // The audio, shared between the methods.
    IMicSource? _mic;
    IAudioSource? _loopback;
    bool _micMissing;
    bool _systemAlive;
    readonly List<string> _channels = [];
    bool _captureSystem;
    bool _engineFaulted;
    IDisposable? _ticker;
    TimeSpan _startedAt;
    TimeSpan _lastDiskCheck;

    // The audio proper.
    RecordingMixer? _mixer;
    PartWavWriter? _wav;
    string? _stem;                  // yyyy-MM-dd_HHmmss, the instant of the first buffer
    DateTimeOffset _firstBufferAt;
    DigitalSilence _micSilence;     // one pass over the same microphone samples, apart from the voice check
    float _micPeak;
    float _sysPeak;
    bool _systemHeard;
    bool _systemDelivered;          // system audio actually delivered a sample in this session
    bool _audioClosed;
    bool _wavFailed;                // the error is recorded once, not on every buffer
    IScreenVideo? _screen;          // the screen the user was looking at, or nothing
    string? _screenPath;
    bool _screenOpened;
    int _edits;                     // local edits since this session opened

    // The words and their pipeline.
    readonly Resampler48To16 _micTo16 = new();
    readonly Resampler48To16 _sysTo16 = new();
    readonly List<float> _micPending = [];
    readonly List<float> _sysPending = [];
    LiveTranscript _transcript = new();
    LiveSpeakerOverrides _overrides = new();
    IReadOnlyList<VocabularyReplacement> _aliases = [];
    Task _pump = Task.CompletedTask;

    public Session(
        IAudioSourceFactory sources, IEngine engine, IClock clock, RecorderPaths paths,
        Entitlement entitlement, IAacEncoder aac, IDiskSpace disk, IPowerEvents power,
        SessionOptions? options = null)
    {
        ArgumentNullException.ThrowIfNull(entitlement);
        _sources = sources ?? throw new ArgumentNullException(nameof(sources));
        _engine = engine ?? throw new ArgumentNullException(nameof(engine));
        _clock = clock ?? throw new ArgumentNullException(nameof(clock));
        _paths = paths ?? throw new ArgumentNullException(nameof(paths));
        _aac = aac ?? throw new ArgumentNullException(nameof(aac));
        _disk = disk ?? throw new ArgumentNullException(nameof(disk));
        _power = power ?? throw new ArgumentNullException(nameof(power));
        _options = options ?? new();
        // The free edition's wall, five minutes. Nothing else can set the limit— no
        // construction path takes one, so there is no trial, no counter, no flag.
        _limit = entitlement.Unlimited ? null : 300d;
    }

    /// <summary>Where the session is— recording once <see cref="StartAsync"/> has opened it.</summary>
    public SessionPhase Phase
    {
        get { lock (_gate) return _phase; }
    }

    /// <summary>
    /// What the recorder said on the way down, while <see cref="Phase"/> is already
    /// <see cref="SessionPhase.Saving"/>— so the panel prefers it to
    /// <see cref="SessionPhase.Statement"/>. Nothing once the outcome is known.
    /// </summary>
    public string? Notice
    {
        get { lock (_gate) return _notice; }
    }

    /// <summary>How much audio has been written— the count that stops at six hours.</summary>
    public double ElapsedSeconds =>
        Interlocked.Read(ref _framesWritten) / SampleRate;

    /// <summary>Nothing is connected for the microphone while recording.</summary>
    public bool MicMissing
    {
        get { lock (_gate) return _micMissing; }
    }

    /// <summary>
    /// Written under _audio but read without it by ElapsedSeconds, hence Interlocked. Six hours is
    /// 1,036,800,000 frames at 48 kHz.
    /// </summary>
    long _framesWritten;

    /// <summary>The panel's words— computed by <c>AlviVik.Core</c>, not transcribed here.</summary>
    public string PanelText
    {
        get { lock (_text) return Current().PanelText; }
    }

    /// <summary>
    /// The words the panel shows, one run per speaker.
    /// </summary>
    public IReadOnlyList<LivePanelRun> PanelRuns =>
        LivePanel().Runs;

    /// <summary>
    /// The words the panel shows, computed together with the names read from them— what
    /// <c>LivePanel.Show</c> actually takes, one run to a speaker.
    /// </summary>
    public (
        IReadOnlyList<LivePanelRun> Runs,
        IReadOnlyDictionary<string, string> Names,
        int EditCount) LivePanel()
    {
        bool recording;
        lock (_gate)
            recording = _phase is SessionPhase.Recording && _stopping is null;
        lock (_text)
        {
            var transcript = Current();
            return (
                transcript.PanelRunsLabelling(recording || !_overrides.IsEmpty),
                _overrides.Names,
                _edits);
        }
    }

    bool AcceptsEdits()
    {
        lock (_gate)
            return _phase is SessionPhase.Recording && _stopping is null;
    }

    /// <summary>
    /// Renames a voice, now, in the words this session is still writing— exactly what
    /// the finished note holds, since the speaker names are resolved once on stop. A blank
    /// name reads as a lapse, the rule <c>LivePanel.Type</c> follows. False once the
    /// session has been asked to stop.
    /// </summary>
    public bool NameSpeaker(string slot, string name)
    {
        ArgumentNullException.ThrowIfNull(slot);
        if (!AcceptsEdits()) return false;

        lock (_text)
        {
            // A null name is stored as "", the blank-name lapse.
            _overrides = _overrides.SetName(name ?? "", slot);
            _edits++;
        }
        return true;
    }

    /// <summary>
    /// Puts one line with the other voice. The panel marks the open line with the last
    /// segment's id, so the id the block is shown under is the name of the exact segment the
    /// note's own correction is written into (<c>LiveSpeakerOverrides</c>). False once
    /// the session has been asked to stop.
    /// </summary>
    public bool MoveLine(LiveBlock block, LiveSpeakerOverrides.Target target)
    {
        ArgumentNullException.ThrowIfNull(block);
        ArgumentNullException.ThrowIfNull(target);
        // Only settled blocks can move. An open block may still change its last segment.
        if (!block.Settled || !AcceptsEdits()) return false;

        lock (_text)
        {
            _overrides = _overrides.MoveLine(block, target).Overrides;
            _edits++;
        }
        return true;
    }

    /// <summary>
    /// The outcome, once the session has either saved something or refused. A session that
    /// has been asked to stop before it began completes too— carrying the cancellation.
    /// </summary>
    public Task<SessionResult> Completion => _completion.Task;

    /// <summary>
    /// Opens what a recording needs and begins it. With too little disk
    /// it refuses with a statement to show instead, the microphone never opened.
    /// </summary>
    public async Task StartAsync()
    {
        lock (_gate)
        {
            if (_phase is not SessionPhase.Idle)
                throw new InvalidOperationException("A session records once.");

            // Requesting is what lets BeginStopLocked remember an early stop instead of acting on
            // it.
            _phase = new SessionPhase.Requesting();
        }
        // The file is read once, before any audio. Edits made during the recording are not seen.
        _aliases = ReadAliases(Path.Combine(_paths.StoreRoot, "vocabulary.md"), _options.Log);

        // Otherwise the mixer's scratch file fails first and the note says "disk is full"
        // about a disk that was never full.
        Directory.CreateDirectory(_paths.Recording);
        // 1 GiB is required to start. The 200 MiB floor applies only once recording.
        var freeBytes = _disk.FreeBytes(_paths.Recording);
        if (freeBytes < StartMinimumFreeBytes)
        {
            Refuse(NotEnoughDiskMessage(freeBytes, _disk.VolumeName(_paths.Recording)));
            return;
        }

        var captureSystem = SystemAudioDecision.Capture(
            true, _sources.ReadOutputRoute());
        lock (_gate)
        {
            _captureSystem = captureSystem;
            // The caveat goes into the result but is left out of the note text, since it is in
            // ExpectedCaveats.
            if (!captureSystem)
                _caveats.Add(SystemAudioOnSpeakersCaveat);
        }

        lock (_audio)
            _mixer = new RecordingMixer(captureSystem, SampleRate, 960, 0.5);

        // The engine first, so the words the user watches are transcribed words
        await OpenEngineAsync(captureSystem).ConfigureAwait(false);
        // The pump runs before any source starts, so batches never wait for a reader.
        _pump = Task.Run(PumpAsync);

        var mic = _sources.CreateMic();
        lock (_gate)
        {
            _mic = mic;
            if (captureSystem)
            {
                _loopback = _sources.CreateLoopback(_options.ProcessId);
                _systemAlive = true;
            }
        }
        // Read outside the lock; nothing else sets _loopback while the phase is Requesting.
        var loopback = _loopback;
        if (loopback is not null)
        {
            loopback.Buffer += OnSystemBuffer;
            loopback.Failed += OnSystemFailed;
            loopback.Start();
        }
        // The handlers are attached before Start, so the first buffer or failure is not missed.
        Wire(mic);
        mic.Start();

        // Wait for a microphone that works, or a verdict on the one that does not.
        var refused = await Task.WhenAny(_micReady.Task, Task.Delay(_options.MicStartTimeout))
            .ConfigureAwait(false) == _micReady.Task
            ? await _micReady.Task.ConfigureAwait(false)
            : NoMicAudioCaveat;
        if (refused is not null)
        {
            await AbandonAsync(refused).ConfigureAwait(false);
            return;
        }

        // Power events are subscribed only past the microphone gate. A refused session has none to
        // undo, and SaveAsync unsubscribes them.
        _power.Suspending += OnSuspending;
        _power.Resumed += OnResumed;

        // Only a recording that actually started keeps the machine awake.
        _power.KeepAwake(true);

        lock (_gate)
        {
            _phase = new SessionPhase.Recording();
            // _startedAt is clock time, so TickCore's six hours is a second guard beside the frame
            // count.
            _startedAt = _clock.Elapsed;
            _lastDiskCheck = _startedAt;
        }
        // The ticker is created outside the lock. A stop that landed since the phase became
        // Recording has already run the ticker teardown, so this one is disposed here instead.
        var ticker = _clock.Every(TickInterval, Tick);
        bool asked;
        lock (_gate)
        {
            if (_stopping is null)
                _ticker = ticker;
            else
                ticker.Dispose();
            asked = _stopWhenStarted;
        }
        // A stop asked for during Requesting is honoured now. Its result arrives through
        // Completion.
        if (asked)
            _ = StopAsync();
    }

    /// <summary>
    /// Ends the recording, or says it ended. Asking twice says once, and a session that
    /// already stopped reports that instead of saying it again.
    /// </summary>
    public Task<SessionResult> StopAsync()
    {
        lock (_gate)
        {
            return BeginStopLocked(null);
        }
    }

    /// <summary>
    /// Stops for a reason that belongs to no one who pressed anything, so the note
    /// says why. A stop already under way keeps its caveat.
    /// </summary>
    void StopFor(string caveat)
    {
        lock (_gate)
        {
            BeginStopLocked(caveat);
        }
    }

    Task<SessionResult> BeginStopLocked(string? reason)
    {
        // Asking twice says once.
        if (_stopping is not null)
            return _stopping;

        // A recording that has not opened yet has nothing to wind down— the stop is remembered
        // and honoured the moment it gets there.
        if (_phase is SessionPhase.Requesting)
        {
            // A stop before StartAsync has run (phase Idle) is not remembered. It falls through
            // and answers with an Idle result.
            _stopWhenStarted = true;
            return _completion.Task;
        }
        if (_phase is not SessionPhase.Recording)
            return _completion.Task.IsCompleted
                ? _completion.Task
                : Task.FromResult(ResultLocked(_phase, "", 0));

        if (reason is not null)
        {
            _caveats.Add(reason);
            // _stoppedAfter is set only for stops the recorder made itself. A user stop leaves it
            // null.
            _stoppedAfter = _clock.Elapsed - _startedAt;
        }
        _phase = new SessionPhase.Saving();
        // Task.Run keeps the save from running under _gate on the caller's thread.
        _stopping = Task.Run(SaveAsync);
        return _stopping;
    }

    // --- the engine ---------------------------------------------------------

    async Task OpenEngineAsync(bool captureSystem)
    {
        // The handlers are attached before OpenAsync, so a fault during opening is heard. They are
        // detached in FinishAndSaveAsync and AbandonAsync.
        _engine.Updated += OnUpdated;
        _engine.Failed += OnEngineFailed;
        try
        {
            await _engine.OpenAsync(MicChannel, _options.Diarize)
                .ConfigureAwait(false);
            lock (_gate)
                _channels.Add(MicChannel);
            if (captureSystem)
            {
                await _engine.OpenAsync(SysChannel, _options.Diarize)
                    .ConfigureAwait(false);
                lock (_gate)
                    _channels.Add(SysChannel);
            }
        }
        catch (TranscriptionUnavailableException e)
        {
            lock (_gate)
            {
                _engineFaulted = true;
                // This message goes in as it is, with no panel notice. Other failures go through
                // EngineStopped, which sets one.
                _caveats.Add(e.Message);
            }
        }
        catch (Exception e)
        {
            // A child that died is not the microphone failing to start, and a recording
            // that said "refused" about it would be a refusal nobody ever asked for. What the
            // child said earlier wins— the note and the panel carry the same words.
            EngineStopped(EngineReason(e));
        }
    }

    static string EngineReason(Exception e) =>
        e is EngineFaultException fault ? fault.Fault.Message : e.Message;

    // --- audio arriving ---------------------------------------------------------

    void Wire(IMicSource mic)
    {
        mic.Buffer += (samples, host) => OnMicBuffer(mic, samples, host);
        // Failure and device changes move to the pool, so teardown (OnMicLost disposes the source)
        // never runs on the source's own callback.
        mic.Failed += e => ThreadPool.QueueUserWorkItem(_ => OnMicLost(mic, e.Message));
        mic.DeviceChanged += e => ThreadPool.QueueUserWorkItem(_ => OnMicEvent(mic, e));
    }

    void OnMicBuffer(IMicSource from, float[] samples, double hostSeconds)
        {
            bool missing;
            lock (_gate)
            {
                // Buffers from a replaced source are dropped.
                if (!ReferenceEquals(from, _mic))
                    return;
                missing = _micMissing;
                _micMissing = false;
            }
            // A buffer from a microphone marked missing clears the mark and is reported to the
            // policy as a format change.
            if (missing)
                Policy(MicEvent.MixFormatChanged);
            string? refused = null;
            lock (_audio)
            {
                if (_audioClosed || _mixer is null)
                    return;
                // The WAV opens on the first microphone buffer. Until then Write drops what the
                // mixer returns, system audio included.
                if (_wav is null)
                {
                    try
                    {
                        OpenWav();
                    }
                    catch (Exception e) when (e is IOException or UnauthorizedAccessException)
                    {
                        // A disk that is full (or a file that will not open) is not an exception
                        // a key press is entitled to.
                        refused = RecordingFiles.IsDiskFull(e) ? DiskNearlyFullCaveat : e.Message;
                    }
                }
                if (refused is null)
                {
                    _micSilence.Observe(samples, SampleRate);
                    var frames = _mixer.Push(MixerChannel.Mic, samples, hostSeconds);
                    // After Push, because the screen needs the mixer's OriginHostSeconds, which
                    // exists only once audio has arrived.
                    OpenScreen();
                    Write(frames);
                }
            }
            // Only the first buffer's outcome counts; later calls do nothing.
            _micReady.TrySetResult(refused);
            // Outside _audio, so the limit check never holds the audio lock.
            CheckAudioLimits();
        }

    void OnSystemBuffer(float[] samples, double hostSeconds)
    {
        lock (_audio)
        {
            if (_audioClosed || _mixer is null)
                return;
            // An empty buffer does not count. This flag picks between the stopped and not-captured
            // caveats.
            if (samples.Length > 0)
                _systemDelivered = true;
            Write(_mixer.Push(MixerChannel.System, samples, hostSeconds));
        }
        CheckAudioLimits();
    }

    void OpenWav()
    {
        // This instant names the files and becomes started_at in the sidecar and the note.
        _firstBufferAt = _clock.Now;
        IEnumerable<string> taken = Directory.EnumerateFileSystemEntries(_paths.Recording)
            .Select(Path.GetFileName)
            .OfType<string>();
        // Recordings waiting in the inbox take names too
        if (Directory.Exists(_paths.Inbox))
            taken = taken.Concat(Directory.EnumerateFileSystemEntries(_paths.Inbox)
                .Select(Path.GetFileName)
                .OfType<string>());
        _stem = RecordingFiles.FreeStem(
            RecordingFiles.Stem(_firstBufferAt, _options.Zone), taken.ToList());
        _wav = new PartWavWriter(
            _paths.PartWav(_stem),
            () => _clock.Now.UtcDateTime);
    }

    void OpenScreen()
    {
        if (_screenOpened || _options.Screen is not { } capture
            || _stem is null || _mixer?.OriginHostSeconds is not { } origin)
            return;

        // Set before the attempt, so a screen that fails is tried only once per session.
        _screenOpened = true;
        var path = _paths.ScreenPart(_stem);
        IScreenVideo? video = null;
        try
        {
            if (!capture.IsSupported)
                throw new NotSupportedException("this PC cannot capture its screen");
            video = capture.Create(path, origin);
            var created = video;
            // The video is captured in the closure, so a failure is matched to this video and not
            // a later one.
            video.Failed += reason =>
                ThreadPool.QueueUserWorkItem(_ => OnScreenFailed(created, reason));
            _screen = video;          // published only once it exists and is wired
            _screenPath = path;
            video.Start();
        }
        catch (Exception e)
        {
            // The screen is the bonus: if it will not open, the recording is still
            // the microphone and the system audio, as it always was.
            _options.Log($"Screen recording could not start: {e}");
            _screen = null;
            if (video is not null)
                DisposeQuietly(video);
            TryDelete(path);
            AddCaveat("The screen recording could not be started.");
        }
    }

    void OnScreenFailed(IScreenVideo video, string reason)
    {
        string? path;
        lock (_audio)
        {
            // The recording may have stopped in the meantime, or a later one begun whose video
            // this is not— the warning is for a video that is still there to be kept.
            if (!ReferenceEquals(_screen, video))
                return;
            _screen = null;
            path = _screenPath;
        }
        // Once only, in the note only—
        _options.Log($"Screen recording failed to start: {reason}");
        AddCaveat("The screen recording could not be started.");
        DisposeQuietly(video);
        if (path is not null)
            TryDelete(path);
    }

    async Task<string?> FinishScreenAsync(IScreenVideo screen, string path)
    {
        string? failure;
        try
        {
            // On timeout FinishAsync is left running. The video is disposed and its file deleted
            // below.
            failure = await screen.FinishAsync().WaitAsync(_options.ScreenFinishTimeout)
                .ConfigureAwait(false);
        }
        catch (TimeoutException)
        {
            // everyone else has moved on— the recording, the note, the engine finishing
            failure = "the file did not finish writing in time";
        }
        catch (Exception e)
        {
            failure = e.Message;
        }

        if (failure is null && screen.FramesWritten > 0)
            return path;

        // No frames always reads as "could not be started", whatever failure was given.
        AddCaveat(screen.FramesWritten == 0
            ? "The screen recording could not be started."
            : AlviVik.Core.Screen.ScreenVideo.DidNotFinishCaveat(failure ?? "unknown"));
        // The failure is written about the machine, never words
        _options.Log($"Screen recording not kept: {failure ?? "no frames"}");
        DisposeQuietly(screen);
        TryDelete(path);
        return null;
    }

    void Write(List<MixedFrame> frames)
    {
        if (_wav is null)
            return;
        foreach (var frame in frames)
        {
            // After the first failure nothing more reaches the WAV or the frame count. Frames
            // still feed the screen, the peaks and the transcript until the stop lands.
            if (!_wavFailed)
            {
                try
                {
                    _wav.Write(frame.Stereo);
                    // Counted only after a successful write, so ElapsedSeconds is audio actually
                    // on disk.
                    Interlocked.Add(ref _framesWritten, frame.Mic.Length);
                }
                catch (IOException e)
                {
                    _wavFailed = true;
                    // The panel and the note say the truth
                    var caveat = RecordingFiles.IsDiskFull(e)
                        ? DiskNearlyFullCaveat
                        : $"The audio file could not be written: {e.Message}";
                    // Queued on the pool because this runs inside the audio callback under _audio.
                    ThreadPool.QueueUserWorkItem(_ => StopFor(caveat));
                }
            }
            _screen?.WriteAudio(frame.StartSample, frame.Stereo);
            foreach (var v in frame.Mic)
                _micPeak = Math.Max(_micPeak, Math.Abs(v));
            foreach (var v in frame.System)
            {
                _sysPeak = Math.Max(_sysPeak, Math.Abs(v));
                if (v != 0)
                    _systemHeard = true;
            }

            // Non-final: samples wait in pending until at least AnalysisBatch (1600) have
            // gathered, then go as one array.
            Queue(MicChannel, _micPending, _micTo16.Process(frame.Mic), false);
            if (_captureSystem)
                Queue(
                    SysChannel, _sysPending, _sysTo16.Process(frame.System), false);
        }
    }

    void Queue(string channel, List<float> pending, float[] pcm16k, bool final)
    {
        pending.AddRange(pcm16k);
        // A final call sends whatever is left. An empty pending list sends nothing.
        if (pending.Count == 0 || (!final && pending.Count < AnalysisBatch))
            return;
        if (TranscribingTo(channel))
            _toEngine.Writer.TryWrite((channel, pending.ToArray()));
        // Cleared even when the channel is not transcribing, so pending never grows after a fault.
        pending.Clear();
    }

    bool TranscribingTo(string channel)
    {
        lock (_gate)
        {
            return !_engineFaulted && _channels.Contains(channel);
        }
    }

    /// <summary>
    /// The limits the audio itself reaches: free edition's five minutes, the
    /// six-hour ceiling. Checked where audio arrives, stopping on a pooled thread so the
    /// audio callback never waits on its own teardown.
    /// </summary>
    void CheckAudioLimits()
    {
        var seconds = ElapsedSeconds;
        // The free limit is checked first. At 48 kHz, 300 s is 14,400,000 frames.
        if (FreeCap.Reached(seconds, _limit))
            StopForOnPool(FreeLimitCaveat);
        else if (seconds >= SixHours.TotalSeconds)
            StopForOnPool(SixHourCaveat);
    }

    void StopForOnPool(string caveat)
    {
        lock (_gate)
        {
            // Every buffer past a limit would otherwise queue another stop. BeginStopLocked still
            // settles any that get through.
            if (_stopping is not null || _phase is not SessionPhase.Recording)
                return;
        }
        ThreadPool.QueueUserWorkItem(_ => StopFor(caveat));
    }

    void OnSystemFailed(Exception e)
    {
        bool delivered;
        lock (_audio)
        {
            // Under _audio, so the mixer stops waiting for system frames before the next Push.
            if (_mixer is not null)
                _mixer.ExpectsSystem = false;
            delivered = _systemDelivered;
        }
        var caveat = delivered
            ? SystemAudioStoppedCaveat(ElapsedSeconds, e.Message)
            : SystemAudioNotCapturedCaveat(e.Message);
        lock (_gate)
        {
            // Only the first failure writes a caveat and a log line.
            if (!_systemAlive)
                return;
            _systemAlive = false;
            _caveats.Add(caveat);
        }
        // The exception text describes the machine, never the words
        _options.Log($"System audio failed: {e}");
    }

    void OnMicEvent(IMicSource from, MicEvent e)
    {
        lock (_gate)
        {
            if (!ReferenceEquals(from, _mic) || _stopping is not null)
                return;
        }
        // No devices at all takes the lost path, not a reopen.
        if (e == MicEvent.NoDevices)
        {
            OnMicLost(from, NoMicrophoneMessage);
            return;
        }
        var action = Policy(e);
        if (action.Kind == MicActionKind.Reinitialize)
            ReopenMic(from);
    }

    void OnMicLost(IMicSource from, string message)
    {
        bool pastGate;
        lock (_gate)
        {
            if (!ReferenceEquals(from, _mic))
                return;
            // Before the mic has opened, this is a refusal, and Start() is still waiting to hear
            // it. After, it is a recording that lost its microphone mid-way
            pastGate = _phase is not SessionPhase.Requesting || _micReady.Task.IsCompleted;
            if (pastGate)
                _micMissing = true;
        }
        if (!pastGate)
        {
            _micReady.TrySetResult(message);
            return;
        }
        // The device is gone; the source is only let go here
        DisposeQuietly(from);
        // The source stays in _mic, so the next tick still sees the missing mark and can reopen.
        var action = Policy(MicEvent.NoDevices);
        if (action.Kind == MicActionKind.Stop)
            StopFor(action.Message!);
    }

    MicAction Policy(MicEvent e)
    {
        lock (_gate)
        {
            return _micPolicy.Handle(e, _clock.Elapsed, _systemAlive);
        }
    }

    /// <summary>Reopens the microphone onto the default device— the old one is always gone.</summary>
    void ReopenMic(IMicSource? old)
    {
        IMicSource fresh;
        lock (_gate)
        {
            if (_stopping is not null || !ReferenceEquals(old, _mic))
                return;
            // Created under _gate, so a given old source is replaced once; a second caller finds
            // _mic already changed.
            fresh = _sources.CreateMic();
            _mic = fresh;
        }
        if (old is not null)
            DisposeQuietly(old);
        Wire(fresh);
        fresh.Start();
    }

    // --- the recording's maintenance -----------------------------------

    // The ticker's threads are pooled, so a tick that throws has nobody to throw it at— it
    // would unwind the host and every session with it.
    void Tick()
    {
        try
        {
            TickCore();
        }
        catch (Exception e)
        {
            _options.Log($"Recording check failed: {e}");
        }
    }

    void TickCore()
    {
        TimeSpan elapsed, recorded;
        bool checkDisk, micMissing;
        IMicSource? mic;
        // Stop() can run between this reading the phase and tearing the timer down entirely
        //. A pooled timer tick does not wait on the call that disposed it. Every read is
        // under the gate together, so a caller reads the phase Saving with _stopping already set,
        // or else reads Recording with the timer still ticking.
        lock (_gate)
        {
            // After a stop has begun, a late tick does nothing.
            if (_stopping is not null || _phase is not SessionPhase.Recording)
                return;
            elapsed = _clock.Elapsed;
            recorded = elapsed - _startedAt;
            checkDisk = elapsed - _lastDiskCheck >= DiskCheckInterval;
            if (checkDisk)
                _lastDiskCheck = elapsed;
            micMissing = _micMissing;
            mic = _mic;
        }

        if (recorded >= SixHours)
        {
            StopFor(SixHourCaveat);
            return;
        }
        // Every ten seconds, not every second— a volume's free space changes far
        // slower than a second.
        if (checkDisk && _disk.FreeBytes(_paths.Recording) < RecordingMinimumFreeBytes)
        {
            StopFor(DiskNearlyFullCaveat);
            return;
        }
        if (micMissing)
        {
            var action = Policy(MicEvent.NoDevices);
            if (action.Kind == MicActionKind.Stop)
            {
                StopFor(action.Message!);
                return;
            }
            // Each tick with the microphone missing asks the policy again, and reopens until it
            // says stop.
            ReopenMic(mic);
        }
    }

    /// <summary>
    /// Sleep. The header promises nothing past what is on the file, so flushing it now
    /// keeps that promise if the process dies while suspended— and stopping, once the machine
    /// is back, is the fail-safe of having nothing to recover.
    /// </summary>
    void OnSuspending()
    {
        lock (_audio)
        {
            if (_audioClosed || _wav is null)
                return;
            try
            {
                _wav.FlushHeader();
            }
            catch (IOException)
            {
                // The next write reports the same failure properly.
            }
        }
    }

    void OnResumed()
    {
        // Any resume ends the recording, whatever happened while the machine slept.
        ThreadPool.QueueUserWorkItem(_ => StopFor(SleepCaveat));
    }

    // --- words back from the engine ----------------------------------------------

    void OnUpdated(EngineMsg update)
    {
        lock (_text)
        {
            // An update replaces that channel's segments and turns whole. Any channel other than
            // "mic" is written to the system side.
            _transcript = Apply(_transcript, update.Channel, update.Segments, update.Turns);
        }
    }

    static LiveTranscript Apply(
        LiveTranscript t, string channel,
        IReadOnlyList<Segment> segments, IReadOnlyList<SpeakerTurn> turns) =>
        channel == MicChannel
            ? t with { MicSegments = segments, MicTurns = turns }
            : t with { SystemSegments = segments, SystemTurns = turns };

    void OnEngineFailed(EngineFault fault) => EngineStopped(fault.Message);

    void EngineStopped(string reason)
    {
        bool announce;
        lock (_gate)
        {
            // The first fault wins. Later ones add no caveat and no notice.
            if (_engineFaulted)
                return;
            _engineFaulted = true;
            _caveats.Add(TranscriptionStoppedCaveat(ElapsedSeconds, reason));
            announce = _stopping is null;
            if (announce)
                _notice = TranscriptionStoppedNotice;
        }
    }

    async Task PumpAsync()
    {
        await foreach (var batch in _toEngine.Reader.ReadAllAsync().ConfigureAwait(false))
        {
            bool faulted;
            lock (_gate)
            {
                faulted = _engineFaulted;
            }
            // After a fault, batches are still read and dropped, so the pump ends when the writer
            // completes.
            if (faulted)
                continue;
            try
            {
                _engine.Push(batch.Channel, batch.Data);
            }
            catch (Exception e)
            {
                EngineStopped(e.Message);
            }
        }
    }

    // --- stopping -----------------------------------------------------------------

    async Task<SessionResult> SaveAsync()
    {
        IMicSource? mic;
        IAudioSource? loopback;
        lock (_gate)
        {
            // The ticker goes first, so no tick runs against a session being saved.
            _ticker?.Dispose();
            _ticker = null;
            _notice = null;               // the recorder's words give way to its own
            mic = _mic;
            loopback = _loopback;
            // Clearing _mic makes buffers and events from the old microphone drop out at their
            // ReferenceEquals checks.
            _mic = null;
            _loopback = null;
        }

        _power.Suspending -= OnSuspending;
        _power.Resumed -= OnResumed;
        // Handlers come off before the wake lock is released.
        _power.KeepAwake(false);

        if (mic is not null)
            DisposeQuietly(mic);
        if (loopback is not null)
            DisposeQuietly(loopback);     // once—the session owns its sources

        SessionResult result;
        try
        {
            result = await FinishAndSaveAsync().ConfigureAwait(false);
        }
        catch (Exception e)
        {
            string? stem;
            lock (_audio)
            {
                stem = _stem;
            }
            // Only the scratch encoding is removed. The part WAV stays where it is.
            if (stem is not null)
                TryDelete(_paths.Encoding(stem));
            result = Result(new SessionPhase.Failed("The recording could not be filed: " + e.Message), "", ElapsedSeconds);
        }
        lock (_gate)
        {
            // The phase is set before Completion, so a caller woken by the result reads the final
            // phase.
            _phase = result.Phase;
        }
        _completion.TrySetResult(result);
        return result;
    }

    async Task<SessionResult> FinishAndSaveAsync()
    {
        long frames;
        lock (_audio)
        {
            // Closed first, so buffers still arriving are dropped rather than written during the
            // flush.
            _audioClosed = true;
            if (_mixer is not null && _wav is not null)
            {
                // The tails the resamplers were holding come out before the book is closed
                //
                Write(_mixer.Flush());
                // final: true sends the tail even when it is under AnalysisBatch.
                Queue(
                    MicChannel, _micPending, _micTo16.Flush(),
                    true);
                if (_captureSystem)
                    Queue(
                        SysChannel, _sysPending, _sysTo16.Flush(),
                        true);
            }
            string? wavError = null;
            try
            {
                _wav?.Finalise();
            }
            catch (IOException e)
            {
                wavError = e.Message;
                _wav?.Dispose();
            }
            // The duration comes from the writer's frames, not _framesWritten. It is still read
            // when Finalise failed.
            frames = _wav?.Frames ?? 0;
            if (wavError is not null)
                AddCaveat($"The audio file did not finish cleanly: {wavError}.");
        }

        // The screen, in step with the voice— and if it fails, the recording still
        // stands, described in the note only, never in the audio or the transcript
        IScreenVideo? screen;
        string? screenPath;
        lock (_audio)
        {
            screen = _screen;
            screenPath = _screenPath;
            // Once cleared, OnScreenFailed no longer matches this video and leaves it to
            // FinishScreenAsync.
            _screen = null;
        }
        // The screen finishes while the engine does; it is awaited only at the end.
        var finishedScreen = screen is null
            ? Task.FromResult<string?>(null)
            : FinishScreenAsync(screen, screenPath!);

        // The engine's tail, bounded— a machine that will not answer is not the
        // audio's problem.
        _toEngine.Writer.TryComplete();
        await _pump.ConfigureAwait(false);
        var seconds = frames / SampleRate;
        await FinishEngineAsync(seconds).ConfigureAwait(false);
        // Detached only after FinishAsync, so the final update is kept. Nothing later changes the
        // transcript Save reads.
        _engine.Updated -= OnUpdated;
        _engine.Failed -= OnEngineFailed;

        var video = await finishedScreen.ConfigureAwait(false);
        return Save(frames, video);
    }

    async Task FinishEngineAsync(double duration)
    {
        List<string> channels;
        lock (_gate)
        {
            if (_engineFaulted)
                return;
            channels = [.. _channels];
        }
        // AFTER the pump drains: a FINISH overtaking the tail of the audio would cut
        // the last seconds off the transcript itself.
        foreach (var channel in channels)
        {
            try
            {
                // The timeout is per channel. A failure on one skips the channels after it.
                var final = await _engine.FinishAsync(channel).WaitAsync(_options.FinishTimeout)
                    .ConfigureAwait(false);
                lock (_text)
                {
                    _transcript = Apply(_transcript, channel, final.Segments, final.Turns);
                }
            }
            catch (Exception e)
            {
                lock (_gate)
                {
                    // Another path may have marked the fault already; then no second caveat.
                    if (_engineFaulted)
                        return;
                    _engineFaulted = true;
                    // The caveat gives the file's duration, not the moment the engine failed.
                    _caveats.Add(TranscriptionStoppedCaveat(
                        duration, e is TimeoutException ? "The engine did not finish" : EngineReason(e)));
                    return;
                }
            }
        }
    }

    /// <summary>
    /// The replacements vocabulary.md's «Alias» cells declare, read once, when the
    /// recording starts, and not at all if the file is unreadable.
    /// </summary>
    internal static IReadOnlyList<VocabularyReplacement> ReadAliases(
        string path, Action<string> log)
    {
        try
        {
            if (!File.Exists(path))
                return [];
            var text = StrictUtf8.Decode(File.ReadAllBytes(path));
            // Null means the bytes are not valid UTF-8.
            if (text is null)
            {
                log("vocabulary.md is not UTF-8, no replacements this recording");
                return [];
            }
            return VocabularyAliases.AliasReplacements(Vocabulary.Parse(text, minimumLength: 1));
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            // It cannot stop the recording
            log($"vocabulary.md unreadable, no replacements this recording: {e.Message}");
            return [];
        }
    }

    /// <summary>
    /// Overrides first, then aliases. Callers hold _text.
    /// </summary>
    LiveTranscript Current() => Aliased(_transcript with { Overrides = _overrides });

    /// <summary>
    /// The same words with the aliases written over them, in the panel and the note alike.
    /// </summary>
    LiveTranscript Aliased(LiveTranscript transcript)
    {
        if (_aliases.Count == 0)
            return transcript;
        var (mic, system) = VocabularyAliases.ApplyToLive(
            _aliases, transcript.MicSegments, transcript.SystemSegments);
        return transcript with { MicSegments = mic, SystemSegments = system };
    }

    SessionResult Save(long frames, string? video)
    {
        var seconds = frames / SampleRate;
        string? stem;
        bool silentMic, micHeard;
        LiveTranscript transcript;
        lock (_audio)
        {
            stem = _stem;
            // Whether the microphone counts as silent also depends on system audio being heard and
            // on a kept video.
            silentMic = DigitalSilence.RecordingIsSilent(_micSilence, _systemHeard, video is not null);
            // micHeard becomes saw_signal in the sidecar: a peak of at least 0.06.
            micHeard = _micPeak >= SilenceThreshold;
        }
        bool captured;
        lock (_gate)
        {
            captured = _captureSystem;
        }
        lock (_text)
        {
            transcript = Current();
        }

        // No stem means the WAV never opened: no microphone buffer arrived.
        if (stem is null)
        {
            if (video is not null)
                TryDelete(video);
            return Result(new SessionPhase.Failed(NoMicAudioCaveat), "", seconds);
        }

        var path = _paths.PartWav(stem);

        // A microphone that delivered nothing at all is a microphone that did not help.
        if (silentMic)
        {
            TryDelete(path);
            if (video is not null)
                TryDelete(video);
            return Result(new SessionPhase.Failed(DigitalSilenceCaveat), "", seconds);
        }

        // A quarter of a second or less— too short to be worth a note.
        if (seconds <= ShortestRecording)
        {
            TryDelete(path);
            if (video is not null)
                TryDelete(video);
            return Result(new SessionPhase.Idle(), "", seconds);
        }

        var text = transcript.NoteText;
        var summaries = Caveats().Where(c => !ExpectedCaveats.Contains(c)).ToList();
        if (summaries.Count > 0)
            text = (text.Length > 0 ? text + "\n\n" : "") + string.Join(" ", summaries);

        var model = transcript.IsEmpty ? "" : "nemotron-3.5-asr-streaming-0.6b@1120ms+ggml";
        // The waveform is read here because the WAV is deleted after the commit.
        var waveform = RecordingFiles.WaveformOf(path);     // shaped before the file goes

        var encoding = _paths.Encoding(stem);
        // A hidden name in the inbox until InboxCommit gives it the final one.
        var partInbox = Path.Combine(_paths.Inbox, "." + stem + ".part.m4a");
        var audio = Path.Combine(_paths.Inbox, stem + ".m4a");
        var sidecar = Path.Combine(_paths.Inbox, stem + ".json");
        var guid = Guid.NewGuid().ToString().ToUpperInvariant();
        try
        {
            _aac.Encode(path, encoding);
            // The inbox has to exist before the move into it.
            new AlviVik.Core.Store.Store(_paths.StoreRoot).EnsureLayout();
            // overwrite: true replaces a working file left by an earlier attempt under the same
            // stem.
            File.Move(encoding, partInbox, overwrite: true);
            InboxCommit.Commit(
                partInbox, audio, sidecar,
                RecordingFiles.SidecarJson(
                    guid, _firstBufferAt, seconds, micHeard, transcript.FlatText, model));
        }
        catch (Exception e) when (e is IOException
            or UnauthorizedAccessException
            or InvalidDataException
            or InboxCommitException
            or System.Runtime.InteropServices.COMException)
        {
            // A scratch file that will not go in the inbox is the same failure as one the encoder
            // refused
            TryDelete(encoding);
            // The part WAV is not deleted on this path.
            return Result(new SessionPhase.Failed(RecordingFiles.IsDiskFull(e)
                ? DiskFullAtSave
                : "The recording could not be filed: " + e.Message), text, seconds);
        }
        // The WAV goes only once audio and sidecar are committed.
        TryDelete(path);

        var result = NoteWriter.Write(
            _paths.StoreRoot,
            audio,
            sidecar,
            text,
            _firstBufferAt.ToUnixTimeMilliseconds() / 1000.0,
            seconds,
            guid,
            "nemotron-3.5-asr-streaming-0.6b@1120ms+ggml",
            captured,
            _options.Zone,
            video,
            _ => waveform,
            transcript.NoteSpeakerNames);

        if (!result.Succeeded)
            return Result(new SessionPhase.Failed("Saved the recording, but not the note: " + result.Error), text, seconds);
        return Result(new SessionPhase.Saved(result.NoteId!, result.NotePath!), text, seconds);
    }

    void Refuse(string message)
    {
        // Duration 0, and the phase is set before Completion, as in SaveAsync.
        var result = Result(new SessionPhase.Failed(message), "", 0);
        lock (_gate)
        {
            _phase = result.Phase;
        }
        _completion.TrySetResult(result);
    }

    /// <summary>
    /// A session that got as far as opening things before being refused lets them go
    /// quietly, and remembers the reason now, not later.
    /// </summary>
    async Task AbandonAsync(string message)
    {
        List<string> channels;
        IMicSource? mic;
        IAudioSource? loopback;
        lock (_gate)
        {
            mic = _mic;
            loopback = _loopback;
            _mic = null;
            _loopback = null;
            channels = [.. _channels];
        }
        if (mic is not null)
            DisposeQuietly(mic);
        if (loopback is not null)
            DisposeQuietly(loopback);
        string? stem;
        IScreenVideo? video;
        string? videoPath;
        lock (_audio)
        {
            _audioClosed = true;
            // Disposed, not finalised, because the file is deleted just after.
            _wav?.Dispose();
            stem = _stem;
            // The screen video opens with the audio, so it can be open here too
            video = _screen;
            videoPath = _screenPath;
            _screen = null;
        }
        if (stem is not null)
            TryDelete(_paths.PartWav(stem));
        if (video is not null)
            DisposeQuietly(video);
        if (videoPath is not null)
            TryDelete(videoPath);
        _toEngine.Writer.TryComplete();
        // The pump is drained before the channels close, so no Push races CloseAsync.
        await _pump.ConfigureAwait(false);
        foreach (var channel in channels)
        {
            try
            {
                await _engine.CloseAsync(channel).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // A channel that will not close does not outrank answering what was asked.
            }
        }
        _engine.Updated -= OnUpdated;
        _engine.Failed -= OnEngineFailed;
        // The phase goes straight from Requesting to Failed. No power handlers or ticker were set
        // up.
        Refuse(message);
    }

    List<string> Caveats()
    {
        lock (_gate)
        {
            return [.. _caveats];
        }
    }

    void AddCaveat(string caveat)
    {
        lock (_gate)
        {
            _caveats.Add(caveat);
        }
    }

    SessionResult Result(SessionPhase phase, string text, double duration)
    {
        lock (_gate)
        {
            return ResultLocked(phase, text, duration);
        }
    }

    SessionResult ResultLocked(SessionPhase phase, string text, double duration) =>
        new(phase, [.. _caveats], duration, text, _stoppedAfter);

    static void DisposeQuietly(IDisposable source)
    {
        try
        {
            // Every exception is swallowed, including one from a source already disposed.
            source.Dispose();
        }
        catch (Exception) { }
    }

    static void TryDelete(string path)
    {
        try
        {
            File.Delete(path);
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            // A leftover file is not worth an error
        }
    }

    static string TrimReason(string reason) =>
        reason.TrimEnd().TrimEnd('.').TrimEnd();

    /// <summary>The room telling you why it will not start— what the panel's notice is.</summary>
    public static string NotEnoughDiskMessage(long freeBytes, string volume) =>
        string.Create(
            System.Globalization.CultureInfo.InvariantCulture,
            $"Not enough disk space to record: {freeBytes / Mebibyte} MB free on {volume}. "
            + $"AlviVik needs at least 1 GB.");
}
