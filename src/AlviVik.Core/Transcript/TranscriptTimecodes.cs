using AlviVik.Core.Text;
using static AlviVik.Core.Text.SwiftText;

namespace AlviVik.Core.Transcript;

/// Parse and serialize timecoded transcript text.
///
/// A line that starts with "[M:SS]" or "[H:MM:SS]" opens a block with
/// that start time; following lines belong to it until the next such
/// line or a blank line. Text without any timecoded line is read as
/// plain paragraphs separated by blank lines, without start times.
/// A block whose text starts with "[speaker ...]" carries that label.
public static class TranscriptTimecodes
{
    public static List<TimedBlock> Parse(string text) =>
        Scan(text).Select(b => b.Block).ToList();

    /// The 0-based line each of Parse's blocks begins at, in the same
    /// order, so callers (SpeakerEdit) can address a block's start line.
    public static List<int> BlockStartLines(string text) =>
        Scan(text).Select(b => b.Line).ToList();

    /// How many '\n' lie in the text's leading whitespace.
    private static int LeadingNewlines(string text)
    {
        var count = 0;
        // Only '\n' is counted, so "\r\n" counts once.
        foreach (var rune in text.EnumerateRunes())
        {
            if (!IsWhitespaceOrNewline(rune)) break;
            if (rune.Value == '\n') count++;
        }
        return count;
    }

    /// The scanner, returning each block with its start line's index
    /// into the source (0-based).
    private static List<(TimedBlock Block, int Line)> Scan(string text)
    {
        var trimmedText = TrimWhitespaceAndNewlines(text);
        if (trimmedText.Length == 0)
            return [];

        var lead = LeadingNewlines(text);
        var lines = trimmedText.Split('\n');
        // One timecoded line anywhere switches the whole text to timecoded blocks. A line indented
        // before its "[" is not timecoded.
        if (!lines.Any(l => LeadingTimecode(l) is not null))
        {
            var legacy = new List<(TimedBlock, int)>();
            var at = lead;
            var groups = trimmedText.Split("\n\n");
            for (var i = 0; i < groups.Length; i++)
            {
                var paragraph = groups[i];
                // Three or more newlines leave extra '\n' at a group's front; they shift its start
                // line.
                var extra = LeadingNewlines(paragraph);
                var trimmed = TrimWhitespaceAndNewlines(paragraph);
                if (trimmed.Length > 0)
                    legacy.Add((Block(trimmed, null), at + extra));
                at += paragraph.Split('\n').Length + 1;
            }
            return legacy;
        }

        var blocks = new List<(TimedBlock, int)>();
        double? start = null;
        var buffer = new List<string>();
        var bufferLine = 0;
        void flush()
        {
            var body = TrimWhitespaceAndNewlines(string.Join("\n", buffer));
            buffer = [];
            // Whitespace-only bodies, such as a timecode with nothing after it, yield no block.
            if (body.Length > 0) blocks.Add((Block(body, start), bufferLine));
        }

        for (var i = 0; i < lines.Length; i++)
        {
            var line = lines[i];
            // A timecode opens a new block even without a blank line before it; its remainder
            // becomes the first line.
            if (LeadingTimecode(line) is var hit && hit is not null)
            {
                flush();
                start = hit.Value.Time;
                buffer = [hit.Value.Remainder];
                bufferLine = lead + i;
                continue;
            }
            if (TrimWhitespace(line).Length == 0)
            {
                flush();
                // Lines after a blank line form a block without a start time.
                start = null;
                continue;
            }
            // An untimed block starts at its first non-blank line.
            if (buffer.Count == 0) bufferLine = lead + i;
            buffer.Add(line);
        }
        flush();
        return blocks;
    }

    /// A line's leading "[timecode]" and the trimmed text after it, or
    /// null when the line does not start with a valid timecode.
    internal static (double Time, string Remainder)? LeadingTimecode(string line)
    {
        if (!HasPrefix(line, "[")) return null;
        var close = IndexOfCharacter(line, "]");
        if (close < 0) return null;
        // "[speaker 1]" does not parse as a timecode, so it is not a timecode line.
        if (Timecode.Parse(line[1..close]) is not { } time) return null;
        return (time, TrimWhitespace(line[(close + 1)..]));
    }

    /// One block from its body: a leading "[speaker ...]" tag becomes
    /// the speaker, the rest its text.
    internal static TimedBlock Block(string body, double? start)
    {
        if (!HasPrefix(body, "[")) return new TimedBlock(start, null, body);
        var close = IndexOfCharacter(body, "]");
        if (close < 0) return new TimedBlock(start, null, body);
        var tag = body[1..close];
        // The label keeps "speaker ": "[0:05] [speaker 2] Hi" gives Speaker "speaker 2" and Text
        // "Hi".
        if (!HasPrefix(tag, "speaker ")) return new TimedBlock(start, null, body);
        return new TimedBlock(start, tag, TrimWhitespace(body[(close + 1)..]));
    }

    /// The blocks as text: separated by blank lines when any block is
    /// attributed, by spaces otherwise.
    public static string PlainText(IReadOnlyList<TimedBlock> blocks)
    {
        // Start times are not written, and one attributed block puts every block on its own
        // paragraph.
        var attributed = blocks.Any(b => b.Speaker is not null);
        return string.Join(attributed ? "\n\n" : " ", blocks.Select(b =>
            b.Speaker is { } speaker
                ? "[" + speaker + "] " + b.Text
                : b.Text));
    }
}
