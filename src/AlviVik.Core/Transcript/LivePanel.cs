namespace AlviVik.Core.Transcript;

/// <summary>The run's engine ids, and the quality every live run shares.</summary>
public static class EngineNames
{
    /// <summary>The multilingual Nemotron streaming 0.6B checkpoint — the notch's
    /// original live engine, where <see cref="NemotronLive"/>, <see cref="WindowsLive"/>
    /// and <see cref="AndroidLive"/> are the same model in three formats.</summary>
    public const string NemotronLive = "nemotron-multilingual-streaming-0.6b";

    /// <summary>The Windows notch's engine id — the multilingual 3.5 model compiled to
    /// GGML. Same quality tag as <see cref="NemotronLive"/>.</summary>
    public const string WindowsLive = "nemotron-3.5-asr-streaming-0.6b@1120ms+ggml";

    /// <summary>The Android notch's engine id — the multilingual 3.5 model exported to
    /// ONNX. Same quality tag as <see cref="NemotronLive"/>.</summary>
    public const string AndroidLive = "nemotron-3.5-asr-streaming-0.6b@1120ms+onnx";

    /// <summary>The quality tag a transcript from any Nemotron engine carries.</summary>
    public const string NemotronLiveQuality = "nemotron";

    /// <summary>The quality tag a live transcript was produced at: every Nemotron run is
    /// "nemotron", whatever its engine id spells out; anything else is Apple's engine.</summary>
    public static string LiveNoteQuality(string engine) =>
        engine is NemotronLive or WindowsLive or AndroidLive ? NemotronLiveQuality : "apple";
}

/// <summary>One span of the notch's live transcript, merged or per-channel.</summary>
public readonly record struct LivePanelRun(string Text, bool Pending, LiveBlock? Block = null);

/// <summary>
/// The notch's v2 live transcript panel: speakers assigned per word, then consecutive
/// same-speaker words of the merged order collapsed into [Name] blocks.
/// </summary>
public static class LivePanel
{
    /// <summary>
    /// Assigns every word's speaker off the merged transcript in one pass. A word that ends
    /// past its channel's horizon is flagged and, when unlabelled, carries the last label
    /// of its channel.
    /// </summary>
    public static (List<string?> Speakers, List<bool> Settled) Speakers(
        IReadOnlyList<AttributedSegment> merged,
        IReadOnlyList<SpeakerTurn> micTurns,
        IReadOnlyList<SpeakerTurn> systemTurns,
        IReadOnlyDictionary<Channel, double>? horizons = null)
    {
        ArgumentNullException.ThrowIfNull(merged);
        ArgumentNullException.ThrowIfNull(micTurns);
        ArgumentNullException.ThrowIfNull(systemTurns);
        var speakers = LiveSpeakerLabels.Speakers(merged, micTurns, systemTurns);
        var settled = new List<bool>(new bool[merged.Count]);
        var horizon = horizons ?? LiveSettle.Horizons(micTurns, systemTurns);
        var lastSettled = new Dictionary<Channel, string?>();
        for (var i = 0; i < merged.Count; i++)
        {
            var word = merged[i];
            // A channel with no horizon entry never flags its words.
            if (horizon.TryGetValue(word.Channel, out var h) && word.Segment.End > h)
            {
                settled[i] = true;
                // The carry only draws on an earlier labelled word of the same channel. The first
                // unlabelled words of a channel stay null.
                if (speakers[i] is null && lastSettled.TryGetValue(word.Channel, out var previous))
                    speakers[i] = previous;
            }
            var label = speakers[i];
            // Carried labels are recorded too, so a run of unlabelled words past the horizon all
            // take the same label.
            if (label is not null) lastSettled[word.Channel] = label;
        }
        return (speakers, settled);
    }

    /// <summary>
    /// The surface's runs: speaker-labelled blocks when ≥ 2 speakers are distinct in the
    /// whole transcript — or, with <paramref name="labelLoneSpeaker"/>, when exactly one
    /// is — else the whole transcript in plain runs.
    /// </summary>
    public static List<LivePanelRun> Runs(
        IReadOnlyList<AttributedSegment> merged,
        IReadOnlyList<string?> speakers,
        IReadOnlyList<bool> pending,
        IReadOnlyDictionary<string, string>? names = null,
        IReadOnlyDictionary<Channel, double>? horizons = null,
        bool labelLoneSpeaker = false)
    {
        ArgumentNullException.ThrowIfNull(merged);
        ArgumentNullException.ThrowIfNull(speakers);
        ArgumentNullException.ThrowIfNull(pending);
        names ??= new Dictionary<string, string>();
        horizons ??= new Dictionary<Channel, double>();
        // Maximal runs of one speaker in the merged order.
        var blocks = new List<PanelBlock>();
        for (var i = 0; i < merged.Count; i++)
        {
            // A word beyond the end of speakers counts as unlabelled.
            var speaker = i < speakers.Count ? speakers[i] : null;
            var text = merged[i].Segment.Text.Trim();
            // A new block starts whenever the speaker changes, null included, so unlabelled words
            // form blocks of their own.
            if (blocks.Count == 0 || blocks[^1].Speaker != speaker)
                blocks.Add(new PanelBlock(speaker));
            if (text.Length == 0) continue;
            var block = blocks[^1];
            // A word beyond the end of pending counts as not pending. The final reading passes an
            // empty list, so every word there is non-pending.
            block.Words.Add((text, i < pending.Count && pending[i]));
            block.Channels.Add(merged[i].Channel);
            // Start and End begin at ±infinity, so the first word sets both.
            block.Start = Math.Min(block.Start, merged[i].Segment.Start);
            block.End = Math.Max(block.End, merged[i].Segment.End);
        }
        // Blocks are opened before the blank-text check, so a blank word with another speaker
        // still ends the current block. After this removal, two neighbouring blocks can therefore
        // share a speaker and get separate labels.
        blocks.RemoveAll(b => b.Words.Count == 0);
        // Null speakers are not counted; a transcript with one named speaker and unlabelled words
        // still has distinct == 1.
        var distinct = blocks.Select(b => b.Speaker).OfType<string>().Distinct(StringComparer.Ordinal).Count();
        // && binds tighter than ||: a lone speaker is labelled only when labelLoneSpeaker is set.
        var labeled = distinct >= 2 || labelLoneSpeaker && distinct == 1;
        // One entry per surviving block, in block order. It is read through settled[b] only on the
        // labelled path, so the unlabelled path can leave it empty.
        var settled = labeled
            ? LiveSettle.Newest(blocks.Select(b => (IReadOnlySet<Channel>)b.Channels).ToList())
            : new List<bool>();

        var result = new List<LivePanelRun>();
        var numbers = new Dictionary<string, int>(StringComparer.Ordinal);
        for (var b = 0; b < blocks.Count; b++)
        {
            var block = blocks[b];
            for (var w = 0; w < block.Words.Count; w++)
            {
                var (text, isPending) = block.Words[w];
                if (w > 0) Append(" " + text, isPending, null, result);
                else if (!labeled)
                    Append((b > 0 ? " " : "") + text, isPending, null, result);
                else
                {
                    // The separator takes the pending state of the block's first word, so it can
                    // merge into the previous run.
                    if (b > 0) Append("\n\n", isPending, null, result);
                    // A null-speaker block gets the break but no [Name] prefix and no LiveBlock.
                    if (block.Speaker is not null)
                    {
                        // Numbers follow first appearance in panel order, and named speakers use
                        // up a number too. For speakers A, B, A the labels are speaker 1, speaker
                        // 2, speaker 1.
                        if (!numbers.TryGetValue(block.Speaker, out var index))
                            numbers[block.Speaker] = index = numbers.Count + 1;
                        var liveBlock = new LiveBlock(
                            block.Speaker, block.Channels, block.Start, block.End,
                            LiveSettle.IsSettled(block.End, block.Channels, settled[b], horizons));
                        var shown = names.TryGetValue(block.Speaker, out var custom)
                            ? custom : $"speaker {index.ToString(System.Globalization.CultureInfo.InvariantCulture)}";
                        // This run carries a block, so Append never merges it, and the text after
                        // it starts a new run.
                        Append($"[{shown}] ", isPending, liveBlock, result);
                    }
                    Append(text, isPending, null, result);
                }
            }
        }
        return result;
    }

    // Consecutive runs with one pending state and no block coalesce into one run.
    private static void Append(string text, bool isPending, LiveBlock? block, List<LivePanelRun> result)
    {
        if (text.Length == 0) return;
        // Only block-less runs with the same pending state merge. A run carrying a LiveBlock stays
        // separate so a menu can find it.
        if (block is null && result.Count > 0 && result[^1].Block is null
            && result[^1].Pending == isPending)
            result[^1] = result[^1] with { Text = result[^1].Text + text };
        else
            result.Add(new LivePanelRun(text, isPending, block));
    }

    private sealed class PanelBlock(string? speaker)
    {
        public string? Speaker { get; } = speaker;
        public List<(string Text, bool Pending)> Words { get; } = [];
        public HashSet<Channel> Channels { get; } = [];
        public double Start { get; set; } = double.PositiveInfinity;
        public double End { get; set; } = double.NegativeInfinity;
    }
}

/// <summary>
/// One recording's live transcript as the panel reads it, with the derivations every
/// surface reads off it: the panel's runs, its text and the number of distinct speakers.
/// </summary>
public sealed class LiveTranscriptDerived
{
    public LiveTranscript Transcript { get; }
    public List<LivePanelRun> PanelRuns { get; }
    public string PanelText { get; }
    public int DistinctSpeakers { get; }

    public LiveTranscriptDerived(LiveTranscript transcript, bool final = false, bool labelLoneSpeaker = false)
    {
        ArgumentNullException.ThrowIfNull(transcript);
        Transcript = transcript;
        var merged = transcript.Merged;
        var cleanedMic = transcript.EffectiveMicTurns;
        var cleanedSystem = transcript.EffectiveSystemTurns;
        // Horizons come from the raw turns, while speakers are assigned off the effective turns.
        var horizons = LiveSettle.Horizons(transcript.MicTurns, transcript.SystemTurns);
        List<string?> speakers;
        IReadOnlyList<bool> settled;
        if (final)
        {
            // A final reading has no unsettled tail: no word is flagged.
            speakers = LiveSpeakerLabels.Speakers(merged, cleanedMic, cleanedSystem);
            // An empty list makes Runs treat every word as not pending.
            settled = Array.Empty<bool>();
        }
        else (speakers, settled) = LivePanel.Speakers(merged, cleanedMic, cleanedSystem, horizons);
        PanelRuns = LivePanel.Runs(
            merged, speakers, settled, transcript.Overrides.Names, horizons, labelLoneSpeaker);
        PanelText = string.Concat(PanelRuns.Select(r => r.Text));
        // This counts per-word speakers, which includes words with blank text that the panel
        // drops.
        DistinctSpeakers = SpeakerAssignment.DistinctSpeakers(speakers);
    }
}

/// <summary>
/// The content of the notch's per-line speaker menu, computed off the view's runs: the
/// clicked block's stable identity, its panel number and current label, and every
/// speaker the transcript shows this pass — per-session numbers, named speakers by name
/// (numbered only where names collide). Numbers are assigned in first-appearance order
/// before filtering, so they never change when the set does.
/// </summary>
public sealed class LiveSpeakerMenu
{
    public const string ChangeTitle = "Change this line's speaker…";
    public const string ChangeHeading = "Change this line's speaker";
    public const string NewSpeakerTitle = "New speaker…";
    public const string NewSpeakerHeading = "New speaker";

    public LiveSpeakerMenu(
        LiveBlock block, IReadOnlyList<LivePanelRun> runs,
        IReadOnlyDictionary<string, string> names, int recording = 0)
    {
        ArgumentNullException.ThrowIfNull(block);
        ArgumentNullException.ThrowIfNull(runs);
        ArgumentNullException.ThrowIfNull(names);
        var numbers = Numbers(runs);
        Block = block;
        Recording = recording;
        // A slot absent from the runs gets the number after the last one shown.
        Number = numbers.TryGetValue(block.Slot, out var number) ? number : numbers.Count + 1;
        Name = names.TryGetValue(block.Slot, out var custom) ? custom : null;
        // Counted over the speakers the menu offers, not over the names values: a name
        // nobody wears must not number a title.
        var counts = new Dictionary<string, int>(StringComparer.Ordinal);
        // Example: slots a and b both named "Host" give Host a count of 2. Their titles become
        // "Host · Speaker 1" and "Host · Speaker 2".
        foreach (var speaker in numbers.Keys)
            if (names.TryGetValue(speaker, out var wearer)) counts[wearer] = counts.GetValueOrDefault(wearer) + 1;
        Speakers = (from entry in numbers
                    orderby entry.Value
                    select new Speaker(entry.Key, entry.Value, Title(entry.Key, entry.Value, names, counts),
                        entry.Key == block.Slot)).ToList();
        var currentNames = new Dictionary<int, string>();
        foreach (var (slot, speakerNumber) in numbers)
            if (names.TryGetValue(slot, out var speakerName)) currentNames[speakerNumber] = speakerName;
        CurrentNames = currentNames;
    }

    public LiveBlock Block { get; }
    /// <summary>Panel-local.</summary>
    public int Number { get; }
    public string? Name { get; }
    public IReadOnlyList<Speaker> Speakers { get; }
    /// <summary>The session's per-number label state, keyed by panel number.</summary>
    public IReadOnlyDictionary<int, string> CurrentNames { get; }
    /// <summary>Identifies the edit session, not the recording.</summary>
    public int Recording { get; }

    public sealed record Speaker(string Slot, int Number, string Title, bool Current);

    public string NameTitle => Name is null ? $"Name {Placeholder}…" : $"Rename {Name}…";
    public string NameHeading => $"Name {Placeholder}";
    public string Placeholder => $"Speaker {Format(Number)}";
    public string InitialName => Name ?? "";
    /// <summary>A block that has not settled is not offered a move: a move reassigns
    /// words the panel still worked on.</summary>
    public bool OffersMove => Block.Settled;

    /// <summary>Panel numbers by speaker slot, first appearance first.</summary>
    public static Dictionary<string, int> Numbers(IReadOnlyList<LivePanelRun> runs)
    {
        ArgumentNullException.ThrowIfNull(runs);
        var numbers = new Dictionary<string, int>(StringComparer.Ordinal);
        foreach (var run in runs)
            if (run.Block?.Slot is { } slot && !numbers.ContainsKey(slot)) numbers[slot] = numbers.Count + 1;
        return numbers;
    }

    private static string Title(
        string slot, int number, IReadOnlyDictionary<string, string> names, Dictionary<string, int> counts) =>
        names.TryGetValue(slot, out var given)
            ? counts[given] > 1 ? $"{given} · Speaker {Format(number)}" : given
            : $"Speaker {Format(number)}";

    private static string Format(int n) => n.ToString(System.Globalization.CultureInfo.InvariantCulture);
}

/// <summary>The editor's consistency gate across recordings. A recording starting or
/// stopping while a menu or alert is up bumps the token; a stale menu/move and a
/// late-resolving name are rejected by their captured token.</summary>
public sealed class LiveEditGate
{
    public int Recording { get; private set; }
    public bool IsRecording { get; private set; }
    /// <summary>
    /// The token is bumped before the session opens. Anything captured in an earlier session fails
    /// AcceptsName from now on.
    /// </summary>
    public void Begin() { Recording++; IsRecording = true; }
    /// <summary>Recording over: the buffer is closed until the next <see cref="Begin"/>.</summary>
    public void End() => IsRecording = false;
    /// <summary>A name commits only while the same session is still open.</summary>
    public bool AcceptsName(int recording) => IsRecording && recording == Recording;
    /// <summary>A move also needs the block to have settled: a move reassigns words the
    /// panel still worked on.</summary>
    public bool AcceptsMove(LiveBlock block, int recording)
    {
        ArgumentNullException.ThrowIfNull(block);
        return AcceptsName(recording) && block.Settled;
    }
}

// A block's channel set compared and hashed by content.
internal static class ChannelSets
{
    internal static bool Same(IReadOnlySet<Channel> a, IReadOnlySet<Channel> b) => a.SetEquals(b);
    internal static int Hash(IReadOnlySet<Channel> set) =>
        set.Aggregate(0, (h, c) => unchecked(h ^ ((int)c * 31 + 1)));
}

/// <summary>
/// One voice block of a live note panel at the moment of a menu pass: a maximal run of
/// consecutive panel words the same speaker call classed together.
/// </summary>
public sealed record LiveBlock(
    string Slot, IReadOnlySet<Channel> Channels, double Start, double End, bool Settled)
{
    // Channel sets compare by content, not by reference.
    public bool Equals(LiveBlock? other) =>
        other is not null && Slot == other.Slot && ChannelSets.Same(Channels, other.Channels)
        && Start.Equals(other.Start) && End.Equals(other.End) && Settled == other.Settled;
    /// <summary>
    /// This hashes the channel set by content, matching Equals, so equal blocks hash alike.
    /// </summary>
    public override int GetHashCode() =>
        HashCode.Combine(Slot, ChannelSets.Hash(Channels), Start, End, Settled);
}
