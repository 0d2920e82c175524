using System.Globalization;
using AlviVik.Core.Store;

namespace AlviVik.Core.Transcript;

/// Renaming a voice, and reassigning one of a note's blocks to another.
///
/// Renaming only changes the name table; the transcript keeps its
/// "[speaker N]" tags. Reassign is the one operation that rewrites
/// the transcript itself.
public static class SpeakerEdit
{
    /// The whole table with one voice renamed. A name that does not
    /// survive normalization removes the voice's entry.
    public static IReadOnlyDictionary<int, string> Rename(
        IReadOnlyDictionary<int, string> speakers, int number, string name) =>
        SpeakerNames.Normalized(new Dictionary<int, string> { [number] = name })
            .TryGetValue(number, out var kept)
            ? new Dictionary<int, string>(speakers) { [number] = kept }
            : speakers.Where(e => e.Key != number)
                      .ToDictionary(e => e.Key, e => e.Value);

    /// The note's text with one block attributed elsewhere, plus the
    /// table the note should carry.
    ///
    /// The rewrite touches only the block's own start line. The table
    /// then keeps only the numbers that are still spoken for in the
    /// rewritten text.
    ///
    /// `null` when the block does not exist, carries no numbered
    /// speaker tag, or its tag cannot be rewritten.
    ///
    /// Reassigning to the block's current voice hands back the note and
    /// table unchanged.
    public static (string Transcript, IReadOnlyDictionary<int, string> Speakers)? Reassign(
        string transcript, IReadOnlyDictionary<int, string> speakers,
        int block, SpeakerTarget to)
    {
        var parsed = TranscriptTimecodes.Parse(transcript);
        var starts = TranscriptTimecodes.BlockStartLines(transcript);
        // Block indices address both lists, so they must agree in length or the start line could
        // belong to another block.
        if (block < 0 || block >= parsed.Count || starts.Count != parsed.Count)
            return null;
        if (Number(parsed[block].Speaker) is not { } from)
            return null;

        var lines = transcript.Split('\n');
        var start = starts[block];
        if (start < 0 || start >= lines.Length)
            return null;
        var table = speakers.ToDictionary(e => e.Key, e => e.Value);

        int toNumber;
        switch (to)
        {
            case SpeakerTarget.Existing present:
                toNumber = present.Number;
                break;
            case SpeakerTarget.New minting:
                // One past every voice the note has either said or
                // labelled, so a new voice never reuses a number.
                var taken = parsed.Select(b => Number(b.Speaker)).OfType<int>()
                    .Concat(speakers.Keys).ToList();
                if (taken.Count == 0) return null;
                var next = taken.Max();
                // Guards the +1 below against overflow.
                if (next == int.MaxValue) return null;
                toNumber = next + 1;
                // A name that does not survive normalization leaves the
                // new voice unnamed.
                if (SpeakerNames.Normalized(new Dictionary<int, string> { [toNumber] = minting.Name })
                        .TryGetValue(toNumber, out var typed))
                    table[toNumber] = typed;
                break;
            default:
                return null;
        }
        // Returns the caller's table, not the copy. Only Existing can reach this, since a minted
        // number is always above from.
        if (toNumber == from) return (transcript, speakers);

        if (ReplacingToken(lines[start], from, toNumber) is not { } rewritten)
            return null;
        lines[start] = rewritten;
        var joined = string.Join("\n", lines);

        // Numbers no longer spoken by any block lose their names. This can include from, once its
        // last block is gone.
        var remaining = TranscriptTimecodes.Parse(joined)
            .Select(b => Number(b.Speaker)).OfType<int>().ToHashSet();
        return (joined, table.Where(e => remaining.Contains(e.Key))
                             .ToDictionary(e => e.Key, e => e.Value));
    }

    /// The number when a label is exactly "speaker " followed by
    /// ASCII digits; null otherwise.
    private static int? Number(string? label)
    {
        if (label is null || !label.StartsWith("speaker ", StringComparison.Ordinal))
            return null;
        // Skips the eight characters of "speaker ".
        var digits = label[8..];
        // A number too large for int fails TryParse and yields null.
        return digits.Length > 0 && digits.All(c => c is >= '0' and <= '9')
            && int.TryParse(digits, NumberStyles.None, CultureInfo.InvariantCulture, out var n)
                ? n : null;
    }

    /// The line with its leading speaker tag rewritten, or null when the
    /// line does not start with the expected tag.
    private static string? ReplacingToken(string line, int from, int to)
    {
        var i = 0;
        void SkipSpaces()
        {
            while (i < line.Length && (line[i] == '\t' || line[i] == ' ')) i++;
        }
        SkipSpaces();

        // An optional "[12:40]" start time may come before the tag.
        if (i < line.Length && line[i] == '[')
        {
            // Takes the first ']' on the line. The bracket is skipped only if it holds a parseable
            // timecode.
            var close = line.IndexOf(']', StringComparison.Ordinal);
            // Otherwise i stays at the '[', so a line that starts directly with "[speaker N]"
            // still matches below.
            if (close > i && Timecode.Parse(line[(i + 1)..close]) is not null)
            {
                i = close + 1;
                SkipSpaces();
            }
        }

        var tag = string.Create(CultureInfo.InvariantCulture, $"[speaker {from}]");
        if (!line.AsSpan(i).StartsWith(tag, StringComparison.Ordinal)) return null;

        var newTag = string.Create(CultureInfo.InvariantCulture, $"[speaker {to}]");
        // Only this first tag is replaced; the rest of the line is kept as is.
        return line[..i] + newTag + line[(i + tag.Length)..];
    }
}
