using System.Globalization;

namespace AlviVik.Core.Store;

/// <summary>
/// The note header's <c>waveform</c>: the recording's bars, each a level 0–100, written as
/// comma-separated integers so the header stays one short line.
/// </summary>
public static class Waveform
{
    /// <summary>
    /// Levels outside 0–100 are written as the nearest bound, so 130 becomes 100 and -4 becomes 0.
    /// An empty list gives an empty string.
    /// </summary>
    public static string Encode(List<int> levels)
    {
        ArgumentNullException.ThrowIfNull(levels);
        return string.Join(",", levels.Select(level => Math.Clamp(level, 0, 100).ToString(CultureInfo.InvariantCulture)));
    }

    /// <summary>The levels, or none when the text is not a waveform.</summary>
    public static List<int> Decode(string text)
    {
        ArgumentNullException.ThrowIfNull(text);
        var levels = new List<int>();
        foreach (var piece in text.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries))
        {
            // NumberStyles.None rejects signs and spaces inside a number, so "-5" fails. One bad
            // piece discards the whole list rather than returning part of it.
            if (!int.TryParse(piece, NumberStyles.None, CultureInfo.InvariantCulture, out var level) || level > 100)
                return [];
            levels.Add(level);
        }
        return levels;
    }
}
