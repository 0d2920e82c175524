using System.Text;
using AlviVik.Core.Transcript;

namespace AlviVik.Core.Library;

public static partial class LibraryTimeline
{
    /// <summary>
    /// Whether a bracketed tag's inside (UTF-8) is one the preview drops: a timecode,
    /// <c>M:SS</c> or <c>H:MM:SS</c>, or a speaker label, <c>speaker N</c>.
    /// </summary>
    public static bool IsMarker(ReadOnlySpan<byte> inside)
    {
        // Invalid UTF-8 decodes to replacement characters, which match neither a timecode nor the
        // speaker digits.
        var text = Encoding.UTF8.GetString(inside);
        if (Timecode.Parse(text) is not null) return true;
        const string speaker = "speaker ";
        // "speaker " alone is not a marker. Only ASCII digits count, so "speaker 03" is one.
        return text.StartsWith(speaker, StringComparison.Ordinal) && text.Length > speaker.Length
            && text[speaker.Length..].All(char.IsAsciiDigit);
    }
}
