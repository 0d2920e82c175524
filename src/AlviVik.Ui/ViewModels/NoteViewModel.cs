namespace AlviVik.Ui.ViewModels;


using AlviVik.Core.Library;
using AlviVik.Core.Transcript;
using AlviVik.Ui.Services;

public sealed class NoteViewModel : ViewModelBase
{
    public NoteViewModel(NoteItem note, UiServices services, Action back, Action? speakersChanged = null)
    {
        ArgumentNullException.ThrowIfNull(services);
        _services = services;
        _speakersChanged = speakersChanged;
        _note = note ?? throw new ArgumentNullException(nameof(note));
        // Names are loaded before parsing because Parse needs them for the speaker labels.
        _names = services.Library.ReadSpeakers(note.Id);
        _blocks = TranscriptBlock.Parse(NoteLibrary.ReadTranscript(note), _names);
        BackCommand = new Command(back);
        OpenAudioCommand = new Command(
            () =>
            {
                if (note.AudioPath is { } audio)
                {
                    services.Shell.Open(audio);
                }
            });
        // With no audio file, this reveals the note's own path instead, so the command always has
        // a target.
        ShowInFolderCommand = new Command(
            () => services.Shell.ShowInFolder(note.AudioPath ?? note.NotePath));
        OpenVideoCommand = new Command(
            () =>
            {
                if (note.VideoPath is { } video)
                {
                    services.Shell.Open(video);
                }
            });
        ShowVideoCommand = new Command(
            () => services.Shell.ShowInFolder(note.VideoPath ?? note.NotePath));

        // The date in viewing terms — the app's local time zone.
        TimeZoneInfo zone = services.Clock.LocalTimeZone;
        List<string> parts = [];
        if (note.Captured is { } when)
        {
            // Convert to the app's zone before taking Date, so a capture just after local midnight
            // falls on the local day, not the UTC one.
            DateTimeOffset local = TimeZoneInfo.ConvertTime(when, zone);
            string day = LibraryViewModel.DayTitle(local.Date, services.Clock.GetLocalNow().Date);
            parts.Add(day + " " + local.ToString("t", System.Globalization.CultureInfo.CurrentCulture));
        }

        if (LibraryDates.FormatDuration(note.DurationSeconds) is { } duration)
        {
            parts.Add(duration);
        }

        // Date and duration are each optional; with neither, Meta is an empty string.
        Meta = string.Join(" · ", parts);
    }

    public string Title => _note.Title;

    public string Meta { get; }

    public const string NoTranscript = "This note has no transcript.";

    /// <summary>The block list, one entry per speaker run.</summary>
    public IReadOnlyList<TranscriptBlock> Blocks => _blocks;

    public bool HasTranscript => Blocks.Count > 0;

    /// <summary>True only when editing would not race the session that is writing this note.</summary>
    public bool CanEditSpeakers => _services.Recorder.Snapshot.Phase is not (RecorderPhase.Starting or RecorderPhase.Recording or RecorderPhase.Saving);

    /// <summary>The numbered speakers this note uses, in order — the rows of the inline
    /// editor.</summary>
    public IReadOnlyList<int> SpeakerNumbers =>
        Blocks.Select(b => b.Speaker).OfType<int>().Distinct().Order().ToList();

    /// <summary>What the transcript shows for this speaker's line.</summary>
    public string SpeakerLabel(int number) => Core.Store.SpeakerNames.Label(number, _names);

    /// <summary>The copied line with the speaker names substituted.</summary>
    public string CopyText(TranscriptBlock block) => Core.Store.SpeakerNames.Substitute(block.Line, _names);

    /// <summary>This note's name for the speaker — what the text box prefills with; empty
    /// when unnamed.</summary>
    public string SpeakerName(int number) => _names.TryGetValue(number, out string? name) ? name : "";

    /// <summary>The inline menu's Name list: this note's names, then the names other
    /// recordings use — see <see cref="Core.Store.SpeakerNames.Suggestions"/>.</summary>
    public IReadOnlyList<string> SpeakerSuggestions() =>
        Core.Store.SpeakerNames.Suggestions(_names, _services.Library.OtherSpeakers(_note.Id));

    /// <summary>
    /// Names (or renames) one speaker from the inline menu, writing the merged speaker names
    /// with `Store.NoteWriter.SetSpeakers`. True once the write landed.
    /// </summary>
    public bool RenameSpeaker(int number, string name)
    {
        if (!CanEditSpeakers)
        {
            return false;
        }

        // Re-read from the library rather than using _names, so the rename merges into whatever is
        // stored now and doesn't write back a stale set.
        IReadOnlyDictionary<int, string> merged = _services.Library.ReadSpeakers(_note.Id);
        bool ok = Core.Store.NoteWriter.SetSpeakers(_note.Id, _services.Library.Root, Core.Transcript.SpeakerEdit.Rename(merged, number, name ?? ""));
        // Reload even when the write failed, so the view shows what is actually stored.
        Reload();
        return ok;
    }

    /// <summary>
    /// Moves a line to a speaker from the inline menu, by rewriting the transcript and the
    /// speaker names together (`Store.NoteWriter.RewriteTranscript`). True once the
    /// write landed; a no-op edit returns true without touching the files.
    /// </summary>
    public bool ChangeSpeaker(int block, SpeakerTarget to)
    {
        if (!CanEditSpeakers)
        {
            return false;
        }

        // A new speaker needs a visible name; a blank one is refused before any file is read.
        if (to is SpeakerTarget.New target && string.IsNullOrWhiteSpace(target.Name))
        {
            return false;
        }

        string transcript = NoteLibrary.ReadTranscript(_note);
        IReadOnlyDictionary<int, string> names = _services.Library.ReadSpeakers(_note.Id);
        // A null result from Reassign means the block or target couldn't be applied, and nothing
        // is written.
        if (Core.Transcript.SpeakerEdit.Reassign(transcript, names, block, to) is not (var rewritten, var renamed))
        {
            return false;
        }

        // Moving a line to the speaker it already has leaves the text unchanged; report success
        // without rewriting the files.
        if (rewritten == transcript)
        {
            return true;
        }

        // Transcript and names are written in one call so they stay consistent with each other.
        bool ok = Core.Store.NoteWriter.RewriteTranscript(_note.Id, _services.Library.Root, rewritten, null, null, null, renamed);
        Reload();
        return ok;
    }

    /// <summary>Re-reads the files; the inline editor rebinds its rows from this.</summary>
    private void Reload()
    {
        // Names are read first because Parse uses them to label the blocks.
        _names = _services.Library.ReadSpeakers(_note.Id);
        _blocks = TranscriptBlock.Parse(NoteLibrary.ReadTranscript(_note), _names);
        Raise(nameof(Blocks));
        Raise(nameof(HasTranscript));
        Raise(nameof(TranscriptHeader));
        // SpeakerNumbers has no change notification of its own; the owner refreshes the editor
        // rows through this callback.
        _speakersChanged?.Invoke();
    }

    /// <summary>The transcript header with the speaker count, when there is one to show.</summary>
    public string TranscriptHeader
    {
        get
        {
            // Blocks without a numbered speaker are skipped by OfType<int>, so they don't add to
            // the count.
            int speakers = Blocks.Select(b => b.Speaker).OfType<int>().Distinct().Count();
            string count = TranscriptBlock.SpeakerCount(speakers);
            return count.Length > 0 ? "Transcript · " + count : "Transcript";
        }
    }

    public bool HasAudio => _note.AudioPath != null;

    public bool HasVideo => _note.HasVideo;

    public bool VideoFound => _note.VideoPath != null;

    public const string ScreenRecording = "Screen recording";

    public const string VideoOpens = "Opens in your video player";

    public const string VideoMissing = "The video file isn't in the note's folder any more — it may have been moved or deleted.";

    public string VideoCaption => VideoFound ? VideoOpens : VideoMissing;

    public const string OpenVideo = "Open video";

    public const string OpenVideoTip = "Play the screen recording";

    public const string ShowVideoTip = "Show the video file in its folder";

    public Command OpenVideoCommand { get; }

    public Command ShowVideoCommand { get; }

    public Command BackCommand { get; }

    public Command OpenAudioCommand { get; }

    public Command ShowInFolderCommand { get; }

    private readonly NoteItem _note;

    private readonly UiServices _services;

    private readonly Action? _speakersChanged;

    private IReadOnlyDictionary<int, string> _names;

    private IReadOnlyList<TranscriptBlock> _blocks;
}
