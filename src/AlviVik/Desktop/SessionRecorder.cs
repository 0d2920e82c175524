using AlviVik.App.Dictation;
using AlviVik.App.Recorder;
using AlviVik.Core.Licensing;
using AlviVik.Core.Transcript;
using AlviVik.Ui.Services;
using TranscriptionReady = AlviVik.Ui.Services.TranscriptionStatus.Ready;
using TranscriptionOff = AlviVik.Ui.Services.TranscriptionStatus.Off;

namespace AlviVik.App.Desktop;

/// <summary>
/// What the window needs of recording: the transcription engine, started once for the app's
/// lifetime, and a fresh <see cref="Session"/> per recording, as a single handle the shell can
/// start, stop and ask how it's going.
///
/// The engine client is created once, in <see cref="PrepareAsync"/>, and reused by every
/// recording. <see cref="DisposeAsync"/> is what shuts it down, at app exit.
/// </summary>
/// <remarks>
/// A recording started before the engine is ready runs against an unavailable engine that
/// carries <see cref="NotReadyCaveat"/>. A failure to set up the recording is reported as a
/// failed snapshot and a completed, failed outcome instead of an exception.
/// </remarks>
public sealed class SessionRecorder(
    Func<Task<(IEngine Engine, IAsyncDisposable Client, bool Diarizing, string Label)>> startEngine,
    Func<RecorderPaths> paths, Func<SessionRecorder.SessionParts> parts,
    SettingsFile settings, string buildDate, Action<string> log, Action? prepare = null) : IRecorder, IAsyncDisposable
{
    /// <summary>
    /// The caveat a recording carries when it started before the engine had finished starting —
    /// used only while <em>that recording</em> has no engine yet.
    /// </summary>
    public const string NotReadyCaveat = "Transcription wasn't ready yet when this recording started.";

    // The engine's lifetime is the app's. It's built by a delegate supplied by the composition
    // root; every recording reuses the result.
    private readonly Func<Task<(IEngine, IAsyncDisposable, bool, string)>> _startEngine =
        startEngine ?? throw new ArgumentNullException(nameof(startEngine));
    private readonly Func<RecorderPaths> _paths = paths ?? throw new ArgumentNullException(nameof(paths));
    private readonly Func<SessionParts> _parts = parts ?? throw new ArgumentNullException(nameof(parts));
    private readonly SettingsFile _settings = settings ?? throw new ArgumentNullException(nameof(settings));
    private readonly string _buildDate = buildDate;
    /// <summary>
    /// A null log becomes a no-op, so callers never need to check for it.
    /// </summary>
    private readonly Action<string> _log = log ?? (_ => { });
    private readonly Action? _prepare = prepare;

    // The one lock guarding every shared field below. Snapshot and the edit gate are read from
    // the UI thread while Record/Stop/completion callbacks and PrepareAsync write from others.
    private readonly Lock _lock = new();

    private IEngine? _engine;
    private bool _diarizing;
    private IAsyncDisposable? _client;
    private Task? _preparing;
    private TranscriptionStatus _transcription = new TranscriptionStatus.Preparing();
    // Guards move/name edits against a recording that has ended: the gate is this recording's
    // anchor, so a late click on the previous recording's panel is dropped rather than edited
    // into whatever is recording now. Guarded by _lock.
    private readonly LiveEditGate _edits = new();

    private Session? _session;
    private double? _limit;
    private Task<RecordingOutcome>? _completion;
    private RecorderSnapshot? _failedStart;
    private bool _captureScreen;
    private bool _recordingScreen;

    public TranscriptionStatus Transcription
    {
        get { lock (_lock) { return _transcription; } }
    }

    public event Action? TranscriptionChanged;

    /// <summary>Where the store root is, for the dictation context resolver. Asked of the paths
    /// delegate each time rather than computed once at construction.</summary>
    public string StoreRoot => _paths().StoreRoot;

    /// <summary>What dictation needs from the engine, as of now: the same readiness the Engine
    /// line shows, and the engine only once it's ready.</summary>
    internal (EngineReadiness Readiness, IEngine? Engine) DictationEngine()
    {
        lock (_lock)
        {
            return _transcription switch
            {
                TranscriptionReady => (EngineReadiness.Ready, _engine),
                TranscriptionOff => (EngineReadiness.Off, null),
                _ => (EngineReadiness.Preparing, null),
            };
        }
    }

    /// <summary>
    /// Starts the engine in the background, exactly once, and returns that task to every
    /// caller — shutdown awaits it so disposal never races an in-flight create.
    /// </summary>
    public Task PrepareAsync()
    {
        lock (_lock)
        {
            // ??= under the lock means concurrent first calls share one task. Later calls get that
            // same task, finished or faulted, and never cause a second start.
            return _preparing ??= Task.Run(PrepareCoreAsync);
        }
    }

    private async Task PrepareCoreAsync()
    {
        // The launch sweep runs first, on this background task, and is awaited before the
        // engine start below.
        try { _prepare?.Invoke(); }
        catch (Exception ex) { _log($"Launch sweep failed: {ex.Message}"); }

        TranscriptionStatus status;
        try
        {
            var (engine, client, diarizing, label) = await _startEngine().ConfigureAwait(false);
            // Written under the lock before the status changes, so anyone who sees Ready also sees
            // the engine.
            lock (_lock) { _engine = engine; _client = client; _diarizing = diarizing; }
            status = engine is UnavailableEngine unavailable
                ? new TranscriptionOff(unavailable.Caveat)
                : new TranscriptionReady(label, diarizing);
        }
        catch (Exception ex)
        {
            // A fault becomes the unavailable verdict, shown in the Engine line.
            _log($"Engine start failed: {ex}");
            status = new TranscriptionOff(AudioOnlyCaveat.FromFault(ex.Message));
            // Readers of the engine get an unavailable one carrying the same fault text the
            // Engine line shows.
            lock (_lock) { _engine = new UnavailableEngine(((TranscriptionOff)status).Reason); }
        }

        _log($"Transcription: {status}");
        lock (_lock) { _transcription = status; }
        // Raised outside the lock, on the background task's thread.
        TranscriptionChanged?.Invoke();
    }

    /// <summary>
    /// Asks the parts delegate on every read, without taking the lock.
    /// </summary>
    public bool CanCaptureScreen => _parts().Screen is { IsSupported: true };

    public bool CaptureScreen
    {
        get { lock (_lock) { return _captureScreen; } }
        set { lock (_lock) { _captureScreen = value; } }
    }

    public async Task StartAsync()
    {
        lock (_lock)
        {
            // A recording still being requested, recorded or saved keeps the next one out.
            if (_session is { Phase: SessionPhase.Requesting or SessionPhase.Recording or SessionPhase.Saving })
            {
                return;
            }

            // Clearing this lets Snapshot show the new recording instead of the last failure.
            _failedStart = null;
        }

        try
        {
            var entitlement = _settings.ReadEntitlement(_buildDate);
            // Capture never waits on the engine. While transcription is still preparing the
            // session gets an unavailable engine carrying the not-ready caveat. The diarization
            // decision follows the engine that will do the work.
            IEngine engine;
            bool diarize;
            lock (_lock)
            {
                // _engine may already be set while the status still says Preparing, because it is
                // written first. The not-ready caveat is still used until the status changes.
                engine = _transcription is TranscriptionStatus.Preparing
                    ? new UnavailableEngine(NotReadyCaveat)
                    : _engine;
                // Only a Ready engine that diarizes enables diarization. Off and Preparing never
                // do.
                diarize = _transcription is TranscriptionReady && _diarizing;
            }
            var p = _parts();
            // Screen stays null unless this recording asked for it and it is supported.
            IScreenCapture? screen;
            // Read once, here. Changing CaptureScreen later does not affect this recording.
            lock (_lock) { screen = _captureScreen && p.Screen is { IsSupported: true } ? p.Screen : null; }
            var session = new Session(
                p.Sources, engine, p.Clock, _paths(), entitlement, p.Aac, p.Disk, p.Power,
                new SessionOptions { Diarize = diarize, Log = _log, Screen = screen });
            lock (_lock)
            {
                _session = session;
                _recordingScreen = screen is not null;
                // Unlimited entitlements get no limit. Everyone else gets 300, which is passed to
                // every snapshot.
                _limit = entitlement.Unlimited ? null : 300d;
                // A new recording is a new gate anchor. Delayed names and line moves from the
                // previous recording no longer act against this one.
                _edits.Begin();
                var recording = _edits.Recording;
                // The continuation ends the gate only if no newer recording has begun since.
                // Comparing the anchor captured here keeps a late completion from closing the next
                // recording's gate.
                _completion = session.Completion.ContinueWith(t =>
                {
                    lock (_lock) { if (_edits.Recording == recording) { _edits.End(); } }
                    return Outcome(t.Result);
                }, TaskScheduler.Default);
            }
            // Started outside the lock. If it throws, the catch below replaces the session and
            // completion that were already published.
            await session.StartAsync().ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // The Record press must not throw, so a failure to set up the recording
            // (unwritable folder, say) is shown as one.
            _log($"Recording failed to start: {ex}");
            var failed = new RecordingOutcome(
                RecorderPhase.Failed, null, null, "Couldn't start recording: " + ex.Message, [], 0);
            lock (_lock)
            {
                // Ended without an anchor check: the recording that just began is the one that
                // failed.
                _edits.End();
                _session = null;
                // Snapshot returns this until the next StartAsync clears it.
                _failedStart = RecorderSnapshot.Idle with { Phase = RecorderPhase.Failed };
                // The window awaits this task; without it the failure is shown but never retired.
                _completion = Task.FromResult(failed);
            }
        }
    }

    public RecorderSnapshot Snapshot
    {
        get
        {
            Session? session;
            double? limit;
            bool recordingScreen;
            int recording;
            lock (_lock)
            {
                // A failed start wins over any session and any idle state.
                if (_failedStart is { } failed)
                {
                    return failed;
                }
                session = _session;
                limit = _limit;
                recordingScreen = _recordingScreen;
                recording = _edits.Recording;
            }
            if (session is null)
            {
                return RecorderSnapshot.Idle;
            }
            // Asked of the session outside _lock, so the lock is never held while the session
            // builds its panel.
            var (runs, names, edits) = session.LivePanel();
            return new RecorderSnapshot(
                Phase(session.Phase),
                session.ElapsedSeconds,
                string.Concat(runs.Select(r => r.Text)),
                session.Notice,
                session.MicMissing,
                limit)
            {
                LiveRuns = runs,
                Screen = recordingScreen,
                Recording = recording,
                LiveNames = names,
                Edits = edits,
            };
        }
    }

    public Task<RecordingOutcome> Completion
    {
        // Null until the first recording has been started.
        get { lock (_lock) { return _completion; } }
    }

    public async Task<RecordingOutcome> StopAsync()
    {
        Task<RecordingOutcome> completion;
        Session? session;
        lock (_lock)
        {
            session = _session;
            completion = _completion;
            // The panel closed: a name or move still in flight must not reach into the next
            // note. Session's own guards are safeties; this is the user-facing decision.
            _edits.End();
        }
        if (session is null)
        {
            // With no session, this is a failed start's completion, or "Nothing was recorded" when
            // no recording ever began.
            return completion is not null ? await completion.ConfigureAwait(false) : Outcome(null);
        }
        await session.StopAsync().ConfigureAwait(false);
        // Never null here: the session and its completion are always published together under the
        // lock.
        return await completion.ConfigureAwait(false);
    }

    public void NameSpeaker(string slot, string name, int recording)
    {
        Session? session;
        // The gate decides under the lock. The call into the session is made outside it.
        lock (_lock) { session = _edits.AcceptsName(recording) ? _session : null; }
        session?.NameSpeaker(slot, name);
    }

    public void MoveLine(
        LiveBlock block, LiveSpeakerOverrides.Target target, int recording)
    {
        Session? session;
        lock (_lock) { session = _edits.AcceptsMove(block, recording) ? _session : null; }
        session?.MoveLine(block, target);
    }

    /// <summary>
    /// Tears the engine client down last. A recording still in flight is stopped first: the
    /// <see cref="Session"/> needs its engine to drain the take, and disposing the client under
    /// it would turn a clean save into a failure on its way out the door.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        Session? session;
        lock (_lock) { session = _session; }
        // The same phases that keep StartAsync from starting another recording.
        if (session is { Phase: SessionPhase.Requesting or SessionPhase.Recording or SessionPhase.Saving })
        {
            await session.StopAsync().ConfigureAwait(false);
        }
        // A no-op when the engine was never started.
        var preparing = _preparing;
        if (preparing is not null)
        {
            // A start that faulted is logged, and shutdown carries on.
            try { await preparing.ConfigureAwait(false); }
            catch (Exception ex) { _log("Engine start failed at exit: " + ex.Message); }
        }
        IAsyncDisposable? client;
        lock (_lock) { client = _client; }
        if (client is not null)
        {
            await client.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Any phase not listed here maps to Idle.
    /// </summary>
    private static RecorderPhase Phase(SessionPhase phase) => phase switch
    {
        SessionPhase.Requesting => RecorderPhase.Requesting,
        SessionPhase.Recording => RecorderPhase.Recording,
        SessionPhase.Saving => RecorderPhase.Saving,
        SessionPhase.Saved => RecorderPhase.Saved,
        SessionPhase.Failed => RecorderPhase.Failed,
        _ => RecorderPhase.Idle,
    };

    public static RecordingOutcome Outcome(SessionResult? result)
    {
        if (result is null)
        {
            return new RecordingOutcome(RecorderPhase.Failed, null, null, "Nothing was recorded.", [], 0);
        }
        // Drop the caveats every session is expected to carry.
        var caveats = result.Caveats
            .Where(c => !Session.ExpectedCaveats.Contains(c)).ToList();
        // Only Saved yields a note id and path. Any other final phase is reported as failed.
        return result.Phase switch
        {
            SessionPhase.Saved s => new(RecorderPhase.Saved, s.NoteId, s.Path, null, caveats, result.DurationSeconds),
            SessionPhase.Failed f => new(RecorderPhase.Failed, null, null, f.Message, caveats, result.DurationSeconds),
            _ => new(RecorderPhase.Failed, null, null, "Nothing was recorded.", caveats, result.DurationSeconds),
        };
    }

    /// <summary>The concrete collaborators one recording is built from.</summary>
    /// <param name="Screen">The screen capture a recording may use. Null where none is
    /// available, which leaves the recording audio-only.</param>
    public sealed record SessionParts(
        IAudioSourceFactory Sources, IClock Clock, IAacEncoder Aac, IDiskSpace Disk, IPowerEvents Power,
        IScreenCapture? Screen = null);
}
