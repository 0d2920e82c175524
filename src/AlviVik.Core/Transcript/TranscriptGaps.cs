using AlviVik.Core.Text;

namespace AlviVik.Core.Transcript;

/// The "(Recording paused)" annotation, inserted into a transcript
/// text at its chronological place by time.
public static class TranscriptGaps
{
    /// Each pause goes before the first block that starts later than
    /// it; blocks without a start time count as starting last.
    public static string Insert(string noteText, IReadOnlyList<double> pausesAt)
    {
        // With no pauses, the text comes back unchanged.
        if (pausesAt.Count == 0) return noteText;
        // Splitting "" would give one empty block and stray separators.
        var blocks = noteText.Length == 0
            ? new List<(double Time, string Text)>()
            : noteText.Split("\n\n")
                .Select(b => (Time: LeadingTimecode(b) ?? double.MaxValue, Text: b))
                .ToList();
        foreach (var time in pausesAt.Order())
        {
            var gap = (Time: time,
                Text: $"[{Timecode.Format(time)}] (Recording paused)");
            // Strictly later: a pause at 65 goes after a block starting at 65. Pauses at equal
            // times keep their sorted order.
            var i = blocks.FindIndex(e => time < e.Time);
            // No later block, so the pause is appended.
            blocks.Insert(i < 0 ? blocks.Count : i, gap);
        }
        return string.Join("\n\n", blocks.Select(e => e.Text));
    }

    private static double? LeadingTimecode(string block)
    {
        if (!SwiftText.HasPrefix(block, "[")) return null;
        var close = SwiftText.IndexOfCharacter(block, "]");
        return close >= 0 ? Timecode.Parse(block[1..close]) : null;
    }
}
