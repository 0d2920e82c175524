namespace AlviVik.Ui.ViewModels;

using System.Collections.ObjectModel;

using Avalonia.Threading;

using AlviVik.Core.Library;
using AlviVik.Core.Transcript;
using AlviVik.Ui.Services;

/// <summary>
/// The Record tab. It moves one recording through Idle, Starting, Recording, Saving and then Saved
/// or Failed, polling the recorder's snapshot while live.
/// </summary>
public sealed class RecordViewModel : ViewModelBase
{
    public const string PressToRecord = "Press to record";

    public const string Starting = "Starting…";

    public const string Saving = "Saving…";

    public const string GettingReady = "Getting transcription ready…";

    public const string GettingReadyDetail = "You can record now. Anything recorded before it's ready is saved as audio only.";

    public const string TranscriptionOn = "Transcription is on";

    public const string AudioOnly = "Audio only";

    public const string FreeVersion = "Free version: recordings stop at 5 minutes.";

    public const string Listening = "Listening…";

    public const string NoLiveTranscript = "Recording audio only. There's no live transcript.";

    public const string MicDisconnected = "Microphone disconnected. Waiting for it to come back.";

    public const string RecordScreen = "Record screen";

    public const string RecordScreenDetail = "Captures your screen alongside the audio";

    public const string RecordScreenUnavailable = "Screen capture isn't available on this PC.";

    public const string RecordScreenOnTip = "Also recording the screen";

    public const string RecordScreenOffTip = "Not recording the screen";

    public const string RecordScreenHint = "Adds a video of the screen to the next recording.";

    public const string SavedHeadline = "Saved";

    public const string FailedHeadline = "Couldn't record";

    private readonly UiServices _services;

    private readonly Action<string> _openNote;

    private DispatcherTimer? _timer;

    private RecorderPhase _phase;

    private RecordingOutcome? _outcome;

    private bool _audioOnly;

    private bool _unlimited;

    private int _shownRecording;

    private int _shownEdits;

    private RecorderSnapshot _snapshot = RecorderSnapshot.Idle;

    private string _liveText = "";

    private string _savedTitle = "";

    public RecordViewModel(UiServices services, Action<string> openNote, UpdatesViewModel? updates = null)
    {
        // When no shared updates model is given, this tab builds its own. It is handed a check
        // that is true while a recording is live or starting.
        Updates = updates ?? new UpdatesViewModel(services, () => IsLive || IsStarting);
        _services = services ?? throw new ArgumentNullException(nameof(services));
        _openNote = openNote;

        ToggleCommand = new Command(Toggle);

        OpenNoteCommand = new Command(() =>
        {
            if (_outcome?.NoteId is { } id)
            {
                _openNote(id);
            }
        });

        NewRecordingCommand = new Command(Reset);

        // Default source for name suggestions. SuggestionsAsync reads whatever is assigned here
        // when it first looks them up for a recording.
        OtherSpeakersSource = () => _services.Library.OtherSpeakers("");

        // The recorder may raise this off the UI thread; property notifications must be
        // raised on the UI thread.
        _services.Recorder.TranscriptionChanged += () =>
        {
            Dispatcher.UIThread.Post(() =>
            {
                RaiseAll();
            });
        };

        // Read at construction so ShowFreeVersion is correct before the first recording starts.
        RefreshLicence();
    }

    public UpdatesViewModel Updates { get; }

    /// <summary>The notice card's model: updates and renewal, as core's PanelNotice resolves them.</summary>
    public NoticeViewModel Notice => Updates.Notice;

    public Command ToggleCommand { get; }

    public Command OpenNoteCommand { get; }

    public Command NewRecordingCommand { get; }

    public ObservableCollection<TranscriptBlock> Blocks { get; } = [];

    public RecorderPhase Phase => _phase;

    /// <summary>
    /// Starting counts as idle so the idle prompt stays up, now reading "Starting…". StartAsync
    /// excludes Starting separately.
    /// </summary>
    public bool IsIdle => _phase is RecorderPhase.Idle or RecorderPhase.Starting;

    public bool IsLive => _phase is RecorderPhase.Recording or RecorderPhase.Saving;

    public bool IsSaving => _phase == RecorderPhase.Saving;

    public bool IsStarting => _phase == RecorderPhase.Starting;

    public bool IsSaved => _phase == RecorderPhase.Saved;

    public bool IsFailed => _phase == RecorderPhase.Failed;

    /// <summary>While starting, the press is consumed and nothing else is offered.</summary>
    public string IdlePrompt => IsStarting ? Starting : PressToRecord;

    public bool TranscriptionPreparing => _services.Recorder.Transcription is TranscriptionStatus.Preparing;

    public bool TranscriptionReady => _services.Recorder.Transcription is TranscriptionStatus.Ready;

    public bool TranscriptionOff => _services.Recorder.Transcription is TranscriptionStatus.Off;

    public string TranscriptionHeadline => _services.Recorder.Transcription switch
    {
        TranscriptionStatus.Ready => TranscriptionOn,
        TranscriptionStatus.Off => AudioOnly,
        _ => GettingReady,
    };

    public string TranscriptionDetail => _services.Recorder.Transcription switch
    {
        TranscriptionStatus.Ready ready => ready.Label,
        TranscriptionStatus.Off off => off.Reason,
        _ => GettingReadyDetail,
    };

    /// <summary>Free versions show the limit notice; entitled ones show nothing.</summary>
    public bool ShowFreeVersion => !_unlimited;

    public bool CanCaptureScreen => _services.Recorder.CanCaptureScreen;

    /// <summary>
    /// Whether the next recording also captures the screen — the persisted choice, read
    /// through the recorder. Only meaningful where <see cref="CanCaptureScreen"/> holds; the setter
    /// ignores everything else.
    /// </summary>
    public bool CaptureScreen
    {
        get => CanCaptureScreen && _services.Recorder.CaptureScreen;
        set
        {
            // Ignored when screen capture is impossible or the value is unchanged. RecordScreenTip
            // derives from CaptureScreen, so both are raised.
            if (!CanCaptureScreen || value == CaptureScreen)
            {
                return;
            }

            _services.Recorder.CaptureScreen = value;
            Raise(nameof(CaptureScreen));
            Raise(nameof(RecordScreenTip));
        }
    }

    public string RecordScreenSubtitle => CanCaptureScreen ? RecordScreenDetail : RecordScreenUnavailable;

    public string RecordScreenTip => CaptureScreen ? RecordScreenOnTip : RecordScreenOffTip;

    /// <summary>True while a live recording also captures the screen.</summary>
    public bool IsRecordingScreen => IsLive && _snapshot.Screen;

    /// <summary>Call when the window is about to show: the entitlement is read fresh,
    /// so activating a licence takes effect without restarting.</summary>
    public void RefreshLicence()
    {
        _unlimited = _services.Settings.ReadEntitlement(_services.Info.BuildDate).Unlimited;
        Raise(nameof(ShowFreeVersion));
    }

    public string Elapsed => Timecode.Format(_snapshot.ElapsedSeconds);

    public string SpeakersLine
    {
        get
        {
            // Distinct speaker slots in the live runs take precedence. When no run carries a slot,
            // distinct speaker numbers from the parsed blocks are counted instead.
            int slots = _runs.Select(r => r.Block?.Slot).OfType<string>().Distinct(StringComparer.Ordinal).Count();
            int count = slots > 0 ? slots : Blocks.Select(b => b.Speaker).OfType<int>().Distinct().Count();
            return TranscriptBlock.SpeakerCount(count);
        }
    }

    public const string WaitingForSpeech = "Waiting for speech…";

    public string? LimitLine => _snapshot.LimitSeconds is { } seconds
        ? "Free version: stops at " + Timecode.Format(seconds)
        : null;

    public bool HasLimitLine => LimitLine != null;

    public string? InputLine => _snapshot.MicMissing ? MicDisconnected : _snapshot.Notice;

    public bool HasInputLine => InputLine != null;

    public bool HasTranscript => Blocks.Count > 0;

    public string Placeholder => _audioOnly ? NoLiveTranscript : Listening;

    public bool ShowPlaceholder => IsLive && !HasTranscript;

    public event Action? TranscriptChanged;

    /// <summary>
    /// Raised when open live edit menus should close: the recording changed or the phase
    /// left recording.
    /// </summary>
    public event Action? LiveEditsClosed;

    private void Toggle()
    {
        // Presses during Starting, Saving, Saved or Failed do nothing. Saved and Failed are left
        // through NewRecordingCommand.
        switch (_phase)
        {
            case RecorderPhase.Idle:
                _ = StartAsync();
                break;

            case RecorderPhase.Recording:
                _ = StopAsync();
                break;
        }
    }

    public async Task StartAsync()
    {
        // Excluding Starting keeps a second press from starting another recording while the
        // recorder's start is still awaited.
        if (IsIdle && _phase != RecorderPhase.Starting)
        {
            RefreshLicence();
            // Fixed at start: transcription becoming ready mid-recording does not change this
            // recording's placeholder.
            _audioOnly = _services.Recorder.Transcription is not TranscriptionStatus.Ready;
            _outcome = null;
            Blocks.Clear();
            _liveText = "";
            _otherSpeakers = null; // suggestions are looked up again for each recording

            SetPhase(RecorderPhase.Starting);
            await _services.Recorder.StartAsync();
            Refresh();

            // No completion means the recorder did not start.
            if (_services.Recorder.Completion is not { } completion)
            {
                SetPhase(RecorderPhase.Idle);
                return; // didn't start; the error already shows
            }

            // A recording that has already completed skips polling and goes straight to its
            // outcome. Otherwise the snapshot is polled every 250 ms.
            if (!completion.IsCompleted)
            {
                _timer = new DispatcherTimer(
                    TimeSpan.FromMilliseconds(250),
                    DispatcherPriority.Background,
                    (_, _) => Refresh());
                _timer.Start();
            }

            // This task lasts the whole recording and ends once the outcome is shown. Toggle
            // discards it.
            RecordingOutcome outcome = await completion;
            await ShowOutcomeAsync(outcome);
        }
    }

    public async Task StopAsync()
    {
        if (_phase != RecorderPhase.Recording)
        {
            return;
        }

        // Saving is entered before stopping, so another press is ignored and a poll cannot put the
        // phase back to Recording.
        SetPhase(RecorderPhase.Saving);
        await _services.Recorder.StopAsync();
    }

    public void Refresh()
    {
        RecorderSnapshot snapshot = _services.Recorder.Snapshot;
        // When the recorder's edit count for the same recording lags behind the one shown, the
        // local text, runs and names are kept. For example, with 3 shown and 2 reported, the view
        // keeps its text and 3 until the recorder reaches 3.
        if (snapshot.Recording == _shownRecording && snapshot.Edits < _shownEdits)
        {
            // A local edit not yet reflected by the recorder survives a poll.
            snapshot = snapshot with
            {
                LiveText = _snapshot.LiveText,
                LiveRuns = _snapshot.LiveRuns,
                LiveNames = _snapshot.LiveNames,
                Edits = _shownEdits
            };
        }

        // Open edit menus target the previous recording, so a new recording number closes them.
        if (snapshot.Recording != _snapshot.Recording)
        {
            LiveEditsClosed?.Invoke();
        }

        _snapshot = snapshot;

        // Stopping enters Saving before the final transcript poll; that overlap is the
        // save's window, not a new recording.
        if (_snapshot.Phase is RecorderPhase.Recording or RecorderPhase.Saving && _phase != RecorderPhase.Saving)
        {
            SetPhase(_snapshot.Phase);
        }

        // With no runs but some text, the text becomes one interim run with no block, which offers
        // no menu. With both empty, the runs stay empty.
        IReadOnlyList<LivePanelRun> runs = _snapshot.LiveRuns.Count > 0
            ? _snapshot.LiveRuns
            : _snapshot.LiveText.Length > 0
                ? [new LivePanelRun(_snapshot.LiveText, false, null)]
                : _snapshot.LiveRuns;

        // The blocks are rebuilt only when the text or the runs change.
        _shownRecording = _snapshot.Recording;
        _shownEdits = _snapshot.Edits;
        if (!string.Equals(_snapshot.LiveText, _liveText, StringComparison.Ordinal)
            || !runs.SequenceEqual(_runs))
        {
            _liveText = _snapshot.LiveText;
            _runs = runs;
            Blocks.Clear();
            // Blocks come from the live text, not the runs.
            foreach (TranscriptBlock block in TranscriptBlock.Parse(_liveText, null))
            {
                Blocks.Add(block);
            }

            TranscriptChanged?.Invoke();
        }

        // Raised on every poll, since the elapsed time changes each tick.
        Raise(nameof(Elapsed));
        Raise(nameof(IsRecordingScreen));
        Raise(nameof(SpeakersLine));
        Raise(nameof(LimitLine));
        Raise(nameof(HasLimitLine));
        Raise(nameof(InputLine));
        Raise(nameof(HasInputLine));
        Raise(nameof(HasTranscript));
        Raise(nameof(ShowPlaceholder));
        Raise(nameof(Placeholder));
    }

    private async Task ShowOutcomeAsync(RecordingOutcome outcome)
    {
        // The timer stops before the library load is awaited, so no later poll overwrites the
        // final snapshot.
        _timer?.Stop();
        _timer = null;
        _outcome = outcome;
        string? id = outcome.NoteId;
        if (id != null)
        {
            // Loading the library reads the disk, so it runs off the UI thread.
            NoteLibrary library = _services.Library;
            NoteItem? saved = await Task.Run(() => library.Load().FirstOrDefault(n => n.Id == id));
            // Falls back to the id when the saved note is not in the library.
            _savedTitle = saved?.Title ?? id;
        }

        // Any outcome other than Saved is shown as Failed.
        SetPhase(outcome.Phase == RecorderPhase.Saved ? RecorderPhase.Saved : RecorderPhase.Failed);
    }

    private void Reset()
    {
        _outcome = null;
        _snapshot = RecorderSnapshot.Idle;
        _liveText = "";
        // Runs are cleared as well as the text, so LiveRuns is empty after a reset.
        _runs = [];
        Blocks.Clear();
        TranscriptChanged?.Invoke();
        // The licence is read again here, so a licence activated while a result was showing
        // applies to the next recording.
        RefreshLicence();
        SetPhase(RecorderPhase.Idle);
    }

    private void SetPhase(RecorderPhase phase)
    {
        _phase = phase;
        // Every phase except Recording closes open menus, including Saving.
        if (phase is not RecorderPhase.Recording)
        {
            LiveEditsClosed?.Invoke();
        }

        RaiseAll();
    }

    public string SavedTitle => _savedTitle;

    public string SavedDetail => LibraryDates.SpokenDuration(_outcome?.DurationSeconds) ?? "";

    public IReadOnlyList<string> Caveats => _outcome?.Caveats ?? [];

    public bool HasCaveats => Caveats.Count > 0;

    public bool CanOpenNote => _outcome?.NoteId != null;

    public string FailedMessage => _outcome?.Message ?? "";

    private IReadOnlyList<LivePanelRun> _runs = [];

    /// <summary>The panel's transcript as runs: speech bound to its block, and the interim
    /// tail (<see cref="LivePanelRun.Block"/> null). Empty after a reset.</summary>
    public IReadOnlyList<LivePanelRun> LiveRuns => _runs;

    /// <summary>
    /// Both this model's phase and the recorder's must be Recording. After Stop is pressed, or once
    /// the recorder leaves recording, menus and edits are refused.
    /// </summary>
    private bool IsRecordingNow =>
        _phase == RecorderPhase.Recording && _snapshot.Phase == RecorderPhase.Recording;

    /// <summary>
    /// The speaker menu for a run of the current recording, or null when the run has no
    /// block or the recording is no longer live.
    /// </summary>
    public LiveSpeakerMenu? MenuFor(int runIndex)
    {
        // Returns null for an index out of range or for a run with no block, such as the interim
        // tail.
        return IsRecordingNow
            && runIndex >= 0
            && runIndex < _runs.Count
            && _runs[runIndex].Block is { } block
            ? new LiveSpeakerMenu(block, _runs, _snapshot.LiveNames, _snapshot.Recording)
            : null;
    }

    /// <summary>True while edits for this recording would still apply.</summary>
    public bool AcceptsEdits(int recording) => IsRecordingNow && recording == _snapshot.Recording;

    /// <summary>Names a speaker from an inline menu. Returns false when the recording ended.
    /// A blank value removes the name.</summary>
    public bool NameSpeaker(LiveSpeakerMenu menu, string name)
    {
        ArgumentNullException.ThrowIfNull(menu);
        if (!AcceptsEdits(menu.Recording))
        {
            return false;
        }

        // A null name is passed on as empty.
        _services.Recorder.NameSpeaker(menu.Block.Slot, name ?? "", menu.Recording);
        // Polls at once, so the edit shows without waiting for the next 250 ms tick.
        Refresh();
        return true;
    }

    /// <summary>Moves a line to a target from an inline menu.
    /// False when the menu offers no move or the recording ended.</summary>
    public bool MoveLine(LiveSpeakerMenu menu, LiveSpeakerOverrides.Target target)
    {
        ArgumentNullException.ThrowIfNull(menu);
        ArgumentNullException.ThrowIfNull(target);
        if (!menu.OffersMove || !AcceptsEdits(menu.Recording))
        {
            return false;
        }

        _services.Recorder.MoveLine(menu.Block, target, menu.Recording);
        Refresh();
        return true;
    }

    /// <summary>Source of the speaker names other recordings use; by default the
    /// library's lookup.</summary>
    public Func<IReadOnlyList<IReadOnlyDictionary<int, string>>> OtherSpeakersSource { get; set; }

    private Task<IReadOnlyList<IReadOnlyDictionary<int, string>>>? _otherSpeakers;

    /// <summary>The menu's Name list: this recording's names, then the names other
    /// recordings use (Core.Store.SpeakerNames.Suggestions). The
    /// lookup reads files, so it runs off the UI thread and is awaited
    /// once per recording — the result is cached until the next one starts.</summary>
    public async Task<IReadOnlyList<string>> SuggestionsAsync(LiveSpeakerMenu menu)
    {
        ArgumentNullException.ThrowIfNull(menu);
        // The source is captured before the task starts, so reassigning OtherSpeakersSource
        // mid-lookup does not change that lookup.
        Func<IReadOnlyList<IReadOnlyDictionary<int, string>>> source = OtherSpeakersSource;
        // The task is cached, so every menu in a recording shares one lookup; StartAsync clears
        // it. A failing source yields an empty list, and that empty result stays cached until the
        // next recording.
        _otherSpeakers ??= Task.Run(() =>
        {
            try
            {
                return source();
            }
            catch (Exception) // a broken source must not break the menu
            {
                return (IReadOnlyList<IReadOnlyDictionary<int, string>>)[];
            }
        });
        IReadOnlyList<IReadOnlyDictionary<int, string>> others = await _otherSpeakers;
        return Core.Store.SpeakerNames.Suggestions(menu.CurrentNames, others);
    }
}
