using AlviVik.Core.Text;

namespace AlviVik.Core.Transcript;

public readonly record struct Segment(string Text, double Start, double End)
{
    public double Duration => End - Start;
}

/// <summary>The whole transcript as one flat string.</summary>
public static class Transcript
{
    /// <summary>
    /// Segments whose text trims to empty are dropped, so no double spaces appear; no segments
    /// gives an empty string.
    /// </summary>
    public static string FlatText(IEnumerable<Segment> segments) =>
        string.Join(" ", segments
            .Select(s => SwiftText.TrimWhitespaceAndNewlines(s.Text))
            .Where(t => t.Length > 0));
}

public readonly record struct SpeakerTurn(string Speaker, double Start, double End);

/// <summary>
/// Speaker diarization core: assigning a speaker to each transcript segment from clustering
/// output. Pure logic, no audio.
/// </summary>
public static class SpeakerAssignment
{
    /// <summary>
    /// Per segment, the speaker whose turn overlaps it the most. A zero-length segment
    /// takes the speaker of the turn containing its single timestamp.
    /// </summary>
    public static List<string?> Assign(IReadOnlyList<Segment> segments, IReadOnlyList<SpeakerTurn> turns) =>
        segments.Select(s => OverlappingSpeaker(s, turns)).ToList();

    /// <summary>
    /// <see cref="Assign"/> with BOUNDARY BRIDGING: a segment overlapping no turn, but lying
    /// between a turn that ended before it and a turn that starts after it, inherits the
    /// speaker of whichever of those two boundaries is closer to the segment midpoint
    /// (a tie goes to the earlier turn).
    /// </summary>
    public static List<string?> AssignBridgingGaps(IReadOnlyList<Segment> segments, IReadOnlyList<SpeakerTurn> turns) =>
        segments.Select(segment =>
        {
            // Bridging applies only when no turn overlaps; any positive overlap wins outright.
            var overlap = OverlappingSpeaker(segment, turns);
            if (overlap != null) return overlap;
            var mid = (segment.Start + segment.End) / 2;
            // Nearest ended-before / starts-after turn pick; all comparisons strict
            // so an exact tie keeps the earlier-ordered turn.
            SpeakerTurn? before = null;
            SpeakerTurn? after = null;
            foreach (var turn in turns)
            {
                // Touching counts: a turn ending exactly at segment start is "before". Strict >
                // keeps the first-listed turn on equal ends.
                if (turn.End <= segment.Start &&
                    (before == null || turn.End > before.Value.End))
                    before = turn;
                if (turn.Start >= segment.End &&
                    (after == null || turn.Start < after.Value.Start))
                    after = turn;
            }

            // A segment before the first turn or after the last has only one side and stays
            // unassigned.
            if (before is not { } b || after is not { } a) return null;
            // Example: segment 10–12 (mid 11), before ends at 9, after starts at 14: 2 ≤ 3, so the
            // earlier speaker. Equal distances also pick it.
            return mid - b.End <= a.Start - mid ? b.Speaker : a.Speaker;
        }).ToList();

    /// <summary>
    /// The speaker whose turn overlaps this segment the most; `null` when nothing overlaps.
    /// </summary>
    private static string? OverlappingSpeaker(Segment segment, IReadOnlyList<SpeakerTurn> turns)
    {
        // A zero-length segment can never have positive overlap, so it falls back to inclusive
        // containment. The first listed turn containing it wins.
        if (segment.Start == segment.End)
        {
            var t = segment.Start;
            foreach (var turn in turns)
                if (turn.Start <= t && t <= turn.End) return turn.Speaker;
            return null;
        }

        string? best = null;
        double bestOverlap = 0;
        foreach (var turn in turns)
        {
            // Zero or negative when the turn is disjoint or only touching. Overlap is compared per
            // turn, not summed per speaker. Strict > keeps the first-listed turn on ties.
            var overlap = Math.Min(segment.End, turn.End) - Math.Max(segment.Start, turn.Start);
            if (overlap > 0 && (best == null || overlap > bestOverlap))
            {
                best = turn.Speaker;
                bestOverlap = overlap;
            }
        }

        return best;
    }

    /// <summary>How many distinct speakers an assignment uses (null ignored).</summary>
    public static int DistinctSpeakers(IEnumerable<string?> assigned) =>
        assigned.Where(s => s != null).Distinct(StringComparer.Ordinal).Count();
}

/// <summary>Removing phantom diarizer speakers.</summary>
public static class SpeakerTurnCleanup
{
    /// <summary>Short-recording floor cutoff (seconds).</summary>
    public const double ShortRecordingSeconds = 120;
    /// <summary>Airtime floor (seconds) for recordings ending before <see cref="ShortRecordingSeconds"/>.</summary>
    public const double ShortRecordingAirtimeFloor = 1;

    /// <summary>
    /// Removes phantom speakers from a turn list. A speaker survives when its total airtime
    /// reaches <paramref name="absoluteFloorSeconds"/> OR <paramref name="relativeFloor"/> ×
    /// the summed airtime of all speakers. When no speaker survives, the one with the most
    /// airtime is kept. Removed speakers' turns re-label to the nearest survivor turn in
    /// time, ties going to the survivor with more airtime.
    ///
    /// <paramref name="shortRecordingFloor"/>: when EVERY turn ends before
    /// <see cref="ShortRecordingSeconds"/>, reaching <see cref="ShortRecordingAirtimeFloor"/>
    /// is also enough to survive.
    ///
    /// <paramref name="protectedSlots"/>: speakers exempt from removal; they survive simply
    /// by appearing in the turns.
    /// </summary>
    public static List<SpeakerTurn> PruningSpuriousSpeakers(
        IReadOnlyList<SpeakerTurn> turns,
        double absoluteFloorSeconds = 5,
        double relativeFloor = 0.05,
        bool shortRecordingFloor = false,
        IReadOnlySet<string>? protectedSlots = null)
    {
        if (turns.Count <= 1) return turns.ToList();
        // Max is safe here because at least two turns exist.
        var shortFloor = shortRecordingFloor && turns.Max(t => t.End) < ShortRecordingSeconds
            ? (double?)ShortRecordingAirtimeFloor
            : null;
        var airtime = new Dictionary<string, double>(StringComparer.Ordinal);
        foreach (var turn in turns)
            airtime[turn.Speaker] = airtime.GetValueOrDefault(turn.Speaker)
                                    + Math.Max(0, turn.End - turn.Start);
        if (airtime.Count <= 1) return turns.ToList();

        var total = airtime.Values.Sum();
        // Example with defaults: total 60 s gives a relative floor of 3 s, so a 3 s speaker
        // survives despite the 5 s absolute floor.
        bool Survivable(KeyValuePair<string, double> p) =>
            p.Value >= absoluteFloorSeconds || p.Value >= relativeFloor * total ||
            (shortFloor is { } f && p.Value >= f);
        var survivors = airtime.Where(Survivable).Select(p => p.Key).ToHashSet(StringComparer.Ordinal);
        if (survivors.Count == 0) // never erase the whole call
            survivors = [ airtime.MaxBy(p => p.Value).Key ];
        // Protected names absent from the turns are ignored, so no speaker is invented.
        if (protectedSlots != null)
            foreach (var slot in protectedSlots)
                if (airtime.ContainsKey(slot)) survivors.Add(slot);
        if (survivors.Count == airtime.Count) return turns.ToList();

        // Pruned turns re-label to the nearest survivor turn in time; ties go to the
        // speaker with more airtime.
        var survivorTurns = turns.Where(t => survivors.Contains(t.Speaker)).ToList();
        string Adopter(SpeakerTurn turn)
        {
            string? best = null;
            double bestGap = 0, bestReach = 0;
            foreach (var t in survivorTurns)
            {
                // Zero when the turns overlap or touch. Otherwise it is the distance between
                // nearest edges; 10–12 against 15–20 gives 3.
                var gap = Math.Max(0, Math.Max(turn.Start - t.End, t.Start - turn.End));
                // Ties compare the speaker's total airtime, not this turn's length. Further ties
                // keep the earlier survivor turn.
                var reach = airtime.GetValueOrDefault(t.Speaker);
                if (best == null || gap < bestGap || gap == bestGap && reach > bestReach)
                {
                    best = t.Speaker;
                    bestGap = gap;
                    bestReach = reach;
                }
            }

            return best ?? turn.Speaker;
        }

        // Only Speaker changes; times, order and count are kept. Pruned turns adopt survivors
        // only, never another pruned speaker.
        return turns.Select(t =>
            survivors.Contains(t.Speaker) ? t : t with { Speaker = Adopter(t) }).ToList();
    }
}
