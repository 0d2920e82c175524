using AlviVik.Core.Store;
using AlviVik.Core.Text;

namespace AlviVik.Core.Transcript;

/// <summary>
/// A live-capture transcript: the two channels' raw segments and speaker turns, the merged timeline of
/// both, and the renderings of that timeline.
/// </summary>
/// <remarks>
/// Every rendering is a fact about the data, computed on demand: the panel text, the flat text, the note
/// and the phone note.
/// <para><b>Manual overrides</b> (<see cref="Overrides"/>) carry moved turns, speaker names and protected
/// slots. Every derived property here reads the effective turns (<see cref="EffectiveMicTurns"/>,
/// <see cref="EffectiveSystemTurns"/>) rather than <see cref="MicTurns"/> and <see cref="SystemTurns"/>
/// directly, so moving a turn between the two channels changes the speakers shown everywhere this type
/// is read.</para>
/// </remarks>
public sealed record LiveTranscript(
    IReadOnlyList<Segment> MicSegments,
    IReadOnlyList<Segment> SystemSegments,
    IReadOnlyList<SpeakerTurn> MicTurns,
    IReadOnlyList<SpeakerTurn> SystemTurns,
    LiveSpeakerOverrides Overrides)
{
    /// <summary>An empty transcript with no overrides.</summary>
    public LiveTranscript() : this([], [], [], [])
    {
    }

    /// <summary>A transcript with no overrides.</summary>
    public LiveTranscript(
        IReadOnlyList<Segment> micSegments,
        IReadOnlyList<Segment> systemSegments,
        IReadOnlyList<SpeakerTurn> micTurns,
        IReadOnlyList<SpeakerTurn> systemTurns)
        : this(micSegments, systemSegments, micTurns, systemTurns, new LiveSpeakerOverrides())
    {
    }

    /// <summary>The mic turns with the manual moves applied.</summary>
    public IReadOnlyList<SpeakerTurn> EffectiveMicTurns =>
        SpeakerOverrides.Apply(MicTurns, Overrides.Moves, Channel.Mic);

    /// <summary>The system turns with the manual moves applied.</summary>
    public IReadOnlyList<SpeakerTurn> EffectiveSystemTurns =>
        SpeakerOverrides.Apply(SystemTurns, Overrides.Moves, Channel.System);

    /// <summary>
    /// Only segments decide emptiness, so a transcript that has turns but no segments still counts
    /// as empty.
    /// </summary>
    public bool IsEmpty => MicSegments.Count == 0 && SystemSegments.Count == 0;

    /// <summary>Both channels merged into one timeline.</summary>
    public List<AttributedSegment> Merged => TranscriptMerge.Merge(MicSegments, SystemSegments);

    /// <summary>The speaker label of each merged segment.</summary>
    public List<string> Speakers => LiveSpeakerLabels.Speakers(Merged, EffectiveMicTurns, EffectiveSystemTurns);

    /// <summary>
    /// Counts the panel's labels, which come from the effective turns with nothing pruned, so the
    /// count can exceed the number of speakers the note shows.
    /// </summary>
    public int DistinctSpeakers => SpeakerAssignment.DistinctSpeakers(Speakers);

    /// <summary>The merged timeline as flat text.</summary>
    public string FlatText => Transcript.FlatText(Merged.Select(m => m.Segment));

    /// <summary>The merged timeline as the panel shows it.</summary>
    public string PanelText
    {
        get
        {
            // Merged re-merges on every read, so one copy feeds both the renderer and the labels
            // and keeps them aligned index by index.
            var merged = Merged;
            return TranscriptMerge.Render(merged,
                LiveSpeakerLabels.Speakers(merged, EffectiveMicTurns, EffectiveSystemTurns), false, false);
        }
    }

    /// <summary>
    /// Builds a fresh derived view on every call; nothing is cached between calls.
    /// </summary>
    public List<LivePanelRun> PanelRunsLabelling(bool labelLoneSpeaker) =>
        new LiveTranscriptDerived(this, false, labelLoneSpeaker).PanelRuns;

    /// <summary>The merged timeline as the note records it, with spurious speakers pruned.</summary>
    public string NoteText
    {
        get
        {
            var merged = Merged;
            // The last flag is true only when an override exists, whereas the phone note always
            // passes true.
            return TranscriptMerge.Render(merged, NoteSpeakersOf(merged), true, !Overrides.IsEmpty);
        }
    }

    /// <summary>The given speaker names keyed by the note's speaker numbers.</summary>
    public IReadOnlyDictionary<int, string> NoteSpeakerNames
    {
        get
        {
            // With no names, this returns early and skips the merge and the pruning.
            if (Overrides.Names.Count == 0) return new Dictionary<int, string>();
            var merged = Merged;
            return NumberNames(Overrides.Names, TranscriptMerge.SpeakerNumbers(merged, NoteSpeakersOf(merged)));
        }
    }

    /// <summary>
    /// The note prunes without the short-recording floor; the phone note's counterpart differs only
    /// in passing true.
    /// </summary>
    private List<string> NoteSpeakersOf(IReadOnlyList<AttributedSegment> merged) =>
        LiveSpeakerLabels.Speakers(merged,
            Pruned(MicTurns, EffectiveMicTurns, false),
            Pruned(SystemTurns, EffectiveSystemTurns, false));

    // With overrides present, a slot that survives pruning of the raw turns, or that a person protected,
    // survives pruning of the effective turns too.
    private List<SpeakerTurn> Pruned(
        IReadOnlyList<SpeakerTurn> raw, IReadOnlyList<SpeakerTurn> effective, bool shortRecordingFloor)
    {
        // Without overrides, only the effective turns are pruned and nothing is forced to survive.
        if (Overrides.IsEmpty)
            return SpeakerTurnCleanup.PruningSpuriousSpeakers(effective, 5.0, 0.05, shortRecordingFloor, null);

        // A move can shrink a slot's share of the effective turns below the pruning thresholds.
        // Seeding the keep set with the raw survivors and the protected slots stops a move from
        // making a speaker vanish.
        var keep = new HashSet<string>(Overrides.ProtectedSlots, StringComparer.Ordinal);
        foreach (var turn in SpeakerTurnCleanup.PruningSpuriousSpeakers(raw, 5.0, 0.05, shortRecordingFloor, null))
            keep.Add(turn.Speaker);
        return SpeakerTurnCleanup.PruningSpuriousSpeakers(effective, 5.0, 0.05, shortRecordingFloor, keep);
    }

    private static Dictionary<int, string> NumberNames(
        IReadOnlyDictionary<string, string> names, IReadOnlyDictionary<string, int> numbers)
    {
        var result = new Dictionary<int, string>();
        foreach (var (slot, name) in names)
        {
            // A named slot that has no number in this rendering, because it was pruned or never
            // spoke, is dropped. If two slots share a number, the later one enumerated wins.
            if (numbers.TryGetValue(slot, out var number)) result[number] = name;
        }
        return result;
    }

    /// <summary>The speaker label of each merged segment in the phone note.</summary>
    public List<string> PhoneNoteSpeakers => PhoneNoteSpeakersOf(Merged);

    /// <summary>
    /// This is the note's pruning with the short-recording floor turned on.
    /// </summary>
    private List<string> PhoneNoteSpeakersOf(IReadOnlyList<AttributedSegment> merged) =>
        LiveSpeakerLabels.Speakers(merged,
            Pruned(MicTurns, EffectiveMicTurns, true),
            Pruned(SystemTurns, EffectiveSystemTurns, true));

    /// <summary>The merged timeline as the phone note records it.</summary>
    public string PhoneNoteText
    {
        get
        {
            var merged = Merged;
            return TranscriptMerge.Render(merged, PhoneNoteSpeakersOf(merged), true, true);
        }
    }

    /// <summary>The given speaker names keyed by the phone note's speaker numbers.</summary>
    public IReadOnlyDictionary<int, string> PhoneNoteSpeakerNames
    {
        get
        {
            if (Overrides.Names.Count == 0) return new Dictionary<int, string>();
            var merged = Merged;
            return NumberNames(Overrides.Names, TranscriptMerge.SpeakerNumbers(merged, PhoneNoteSpeakersOf(merged)));
        }
    }
}
