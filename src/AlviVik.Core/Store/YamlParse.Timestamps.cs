using System.Globalization;

namespace AlviVik.Core.Store;

public static partial class YamlParse
{
    /// <summary>
    /// yaml.safe_load's timestamp constructor: a date alone stays a date; a time keeps up to
    /// six fraction digits as microseconds, and a zone becomes its offset (<c>Z</c> is zero).
    /// </summary>
    internal static NoteTimestamp FromParts(YamlResolver.Parts parts)
    {
        if (parts.Hour is not { } hour)
            return new NoteTimestamp(parts.Year, parts.Month, parts.Day, HasTime: false);
        // The fraction is cut or padded to six digits: "5" gives 500000 µs, and "1234567" gives
        // 123456 (truncated, not rounded).
        var fraction = parts.FractionDigits.Length > 6 ? parts.FractionDigits[..6] : parts.FractionDigits.PadRight(6, '0');
        var micro = int.Parse(fraction, NumberStyles.None, CultureInfo.InvariantCulture);
        // The offset is in seconds, so "-05:30" gives -19800. Z gives 0, and no zone at all leaves
        // it null.
        int? offset = parts.TzSign is { } sign
            ? (sign == '-' ? -1 : 1) * (parts.TzHour * 3600 + parts.TzMinute * 60)
            : parts.Zulu ? 0 : null;
        return new NoteTimestamp(parts.Year, parts.Month, parts.Day, hour, parts.Minute, parts.Second, micro, offset);
    }
}
