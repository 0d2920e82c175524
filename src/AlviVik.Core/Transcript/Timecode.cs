using System.Globalization;

namespace AlviVik.Core.Transcript;

/// Recording times as written in transcripts: "1:23" below an hour,
/// "1:23:45" from an hour on.
public static class Timecode
{
    /// Non-finite or negative input reads "0:00".
    public static string Format(double seconds)
    {
        // NaN and infinities are caught before the cast to long.
        if (!double.IsFinite(seconds)) return "0:00";
        // Negatives clamp to zero and fractions truncate: 59.9 reads "0:59".
        var whole = Math.Max(0, (long)Math.Floor(seconds));
        // For example, 3725 gives h 1, m 2, s 5, so "1:02:05"; 125 gives "2:05".
        var s = whole % 60;
        var m = whole / 60 % 60;
        var h = whole / 3600;
        return h <= 0
            ? string.Create(CultureInfo.InvariantCulture, $"{m}:{s:D2}")
            : string.Create(CultureInfo.InvariantCulture, $"{h}:{m:D2}:{s:D2}");
    }

    /// The counterpart to Format: "M:SS" or "H:MM:SS", digits only,
    /// with every field after the first exactly two digits and at most
    /// 59. Anything else, seconds alone included, is null.
    public static double? Parse(string body)
    {
        var parts = body.Split(':');
        if (parts.Length != 2 && parts.Length != 3) return null;
        // Rejects signs, spaces and non-ASCII digits before TryParse sees the text.
        static bool number(string s) => s.All(c => c is >= '0' and <= '9');
        var numbers = new List<long>(3);
        for (var i = 0; i < parts.Length; i++)
        {
            var part = parts[i];
            // An overflowing field fails TryParse and yields null.
            if (part.Length == 0 || !number(part)
                || !long.TryParse(part, NumberStyles.None,
                    CultureInfo.InvariantCulture, out var n)) return null;
            // The first field is unbounded: "75:00" is 4500.
            if (i > 0 && (part.Length != 2 || n > 59)) return null;
            numbers.Add(n);
        }
        return numbers.Count == 2
            ? numbers[0] * 60 + numbers[1]
            : numbers[0] * 3600 + numbers[1] * 60 + numbers[2];
    }
}
