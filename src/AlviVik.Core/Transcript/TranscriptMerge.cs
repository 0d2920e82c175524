/*
 * Merges mic and system segment lists into one time-ordered list and renders it as text,
 * optionally with speaker labels and timecodes. Merge cuts each channel into turns at silences of
 * at least TurnGap seconds, then interleaves whole turns by start time, so one channel's turn is
 * never split by the other's segments. Render groups consecutive segments that share a speaker
 * label into blocks and numbers speakers by first appearance. With fewer than two labeled speakers
 * it falls back to plain text or sentence-level timestamps. SpeakerNumbers exposes the same
 * numbering that Render prints.
 */
using System.Globalization;
using AlviVik.Core.Text;

namespace AlviVik.Core.Transcript;

public static class TranscriptMerge
{
    private sealed record Block(string? Speaker, double Start, string Text, List<Segment> Segments);

    internal const double TurnGap = 1.0;
    internal const double SoloBlockGap = 2.0;

    public static List<AttributedSegment> Merge(IReadOnlyList<Segment> mic, IReadOnlyList<Segment> system)
    {
        var micTurns = Turns(mic.Select(s => new AttributedSegment(Channel.Mic, s)));
        var sysTurns = Turns(system.Select(s => new AttributedSegment(Channel.System, s)));
        // Whole turns are ordered by their first segment's start, and on a tie the mic turn goes
        // first. Turns never yields an empty list, so the 0.0 fallback is not reached.
        return micTurns.Concat(sysTurns)
            .OrderBy(t => t.Count > 0 ? t[0].Segment.Start : 0.0)
            .ThenBy(t => t.Count > 0 && t[0].Channel == Channel.Mic ? 0 : 1)
            .SelectMany(t => t).ToList();
    }

    internal static List<List<AttributedSegment>> Turns(IEnumerable<AttributedSegment> segments)
    {
        var ordered = segments.OrderBy(s => s.Segment.Start).ToList();
        var turns = new List<List<AttributedSegment>>();
        var current = new List<AttributedSegment>();
        foreach (var seg in ordered)
        {
            // The gap runs from the previous segment's end to this one's start, and exactly
            // TurnGap still splits. A segment ending at 3.0 followed by one at 4.0 starts a new
            // turn, while one at 3.9 joins the current turn.
            if (current.Count > 0 && seg.Segment.Start - current[^1].Segment.End >= TurnGap)
            {
                turns.Add(current);
                current = new List<AttributedSegment>();
            }
            current.Add(seg);
        }
        if (current.Count > 0)
            turns.Add(current);
        return turns;
    }

    private static bool EndsSentence(string text)
    {
        var last = SwiftText.LastCharacter(SwiftText.TrimWhitespaceAndNewlines(text));
        return last is "." or "!" or "?" or "…" or "。" or "！" or "？";
    }

    private static List<Block> Blocks(IReadOnlyList<AttributedSegment> merged, IReadOnlyList<string> speakers)
    {
        var blocks = new List<Block>();
        var next = 0;
        // Speakers are matched to merged segments by position. If the list is shorter, the
        // remaining segments get null and form unlabeled blocks.
        string? Next() => next < speakers.Count ? speakers[next++] : null;
        var started = false;
        string? currentSpeaker = null;
        var currentSegments = new List<Segment>();

        void FlushBlock()
        {
            if (!started) return;
            var text = Transcript.FlatText(currentSegments);
            // A block with no text after flattening is dropped, so it neither prints nor earns a
            // speaker a number.
            if (text.Length == 0) return;
            // The block's start is the first segment with visible text, falling back to the first
            // segment, so leading blank segments don't pull the timestamp earlier.
            var first = currentSegments.Cast<Segment?>().FirstOrDefault(s => SwiftText.TrimWhitespaceAndNewlines(s!.Value.Text).Length > 0)
                ?? currentSegments.Cast<Segment?>().FirstOrDefault();
            blocks.Add(new Block(currentSpeaker, first?.Start ?? 0.0, text, currentSegments));
        }

        foreach (var m in merged)
        {
            var speaker = Next();
            // The started check lets the first segment open a block even when its speaker is null,
            // since currentSpeaker also starts as null.
            if (!started || currentSpeaker != speaker)
            {
                FlushBlock();
                started = true;
                currentSpeaker = speaker;
                currentSegments = new List<Segment>();
            }
            currentSegments.Add(m.Segment);
        }
        FlushBlock();
        return blocks;
    }

    private static Dictionary<string, int> Numbering(IEnumerable<Block> blocks)
    {
        var numbers = new Dictionary<string, int>(StringComparer.Ordinal);
        foreach (var block in blocks)
        {
            if (block.Speaker is { } s && !numbers.ContainsKey(s))
                numbers[s] = numbers.Count + 1;
        }
        return numbers;
    }

    public static IReadOnlyDictionary<string, int> SpeakerNumbers(
        IReadOnlyList<AttributedSegment> merged,
        IReadOnlyList<string> speakers)
        => Numbering(Blocks(merged, speakers));

    private static List<(double start, string text, List<Segment> segments)> SentenceGroups(IEnumerable<Segment> segments)
    {
        var groups = new List<(double start, string text, List<Segment> segments)>();
        var group = new List<Segment>();
        void FlushWords()
        {
            if (group.Count > 0)
            {
                var text = Transcript.FlatText(group);
                if (text.Length > 0)
                    groups.Add((group[0].Start, text, group.ToList()));
            }
            group.Clear();
        }
        foreach (var segment in segments.Where(s => SwiftText.TrimWhitespaceAndNewlines(s.Text).Length > 0))
        {
            // Blank segments were filtered out above, so they neither break a gap nor close a
            // group. A group closes after sentence-ending punctuation, or when the next start is
            // at least SoloBlockGap seconds past the previous end.
            if (group.Count > 0 && (EndsSentence(group[^1].Text) || segment.Start - group[^1].End >= SoloBlockGap))
                FlushWords();
            group.Add(segment);
        }
        FlushWords();
        return groups;
    }

    public static string Render(
        IReadOnlyList<AttributedSegment> merged,
        IReadOnlyList<string>? speakers = null,
        bool timecodes = false,
        bool labelLoneSpeaker = false)
    {
        speakers ??= Array.Empty<string>();
        if (merged.Count == 0)
            return "";

        var blocks = Blocks(merged, speakers);
        var speakerCount = blocks.Where(b => b.Speaker != null).Select(b => b.Speaker).Distinct(StringComparer.Ordinal).Count();
        // Fewer than two distinct labels means no speaker tags, unless labelLoneSpeaker asks to
        // tag a single speaker.
        if (speakerCount < 2 && !(labelLoneSpeaker && speakerCount == 1))
        {
            if (!timecodes)
                return Transcript.FlatText(merged.Select(m => m.Segment));
            var groups = SentenceGroups(merged.Select(m => m.Segment));
            return string.Join("\n",
                groups.Select(g => "[" + Timecode.Format(g.start) + "] " + g.text));
        }

        // With one labeled speaker and timecodes, each block, unlabeled ones included, is split
        // into sentences so stamps appear per sentence rather than once per long block.
        if (speakerCount == 1 && timecodes)
        {
            blocks = blocks.SelectMany(b => SentenceGroups(b.Segments)
                    .Select(g => new Block(b.Speaker, g.start, g.text, g.segments)))
                .ToList();
        }

        var numbers = Numbering(blocks);
        return string.Join("\n\n", blocks.Select(block =>
        {
            // The lookup finds every label because Numbering ran over this same final block list.
            var speaker = block.Speaker != null ? "[speaker " + numbers[block.Speaker].ToString(CultureInfo.InvariantCulture) + "] " : "";
            var stamp = timecodes ? "[" + Timecode.Format(block.Start) + "] " : "";
            return stamp + speaker + block.Text;
        }));
    }
}
