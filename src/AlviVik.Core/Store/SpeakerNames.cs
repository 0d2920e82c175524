using System.Globalization;
using AlviVik.Core.Text;

namespace AlviVik.Core.Store;

/// <summary>What a speaker number should read as in this note — the name the reader typed, or "Speaker N" while none has been given.</summary>
public static class SpeakerNames
{
    /// <summary>The label shown for speaker <paramref name="number"/> in this note.</summary>
    public static string Label(int number, IReadOnlyDictionary<int, string> names) =>
        names.TryGetValue(number, out var name)
            ? name
            : string.Create(CultureInfo.InvariantCulture, $"Speaker {number}");

    /// <summary>
    /// Replaces each line's "[speaker N]" tag, after any leading word stamp, with the name given for N.
    /// </summary>
    public static string Substitute(string text, IReadOnlyDictionary<int, string> names)
    {
        // With no names nothing can change, so the text comes back without being split.
        if (names.Count == 0)
        {
            return text;
        }
        return string.Join(
            '\n',
            text.Split('\n').Select(line => SubstituteLine(line, names)));
    }

    private static string SubstituteLine(string line, IReadOnlyDictionary<int, string> names)
    {
        int body = 0;
        if (line.StartsWith('['))
        {
            // A stamp counts only when a space follows it; otherwise the tag must start the line.
            if (StampEnd(line) is { } closing && closing + 1 < line.Length && line[closing + 1] == ' ')
            {
                body = closing + 2;
            }
        }
        // Ordinal and case-sensitive: "[Speaker 2]" is left alone.
        if (!line.AsSpan(body).StartsWith("[speaker ", StringComparison.Ordinal))
        {
            return line;
        }
        int digitsStart = body + "[speaker ".Length;
        int cursor = digitsStart;
        while (cursor < line.Length && line[cursor] is >= '0' and <= '9')
        {
            cursor++;
        }
        // Needs at least one digit with the closing bracket straight after: "[speaker ]" and
        // "[speaker 2a]" stay unchanged.
        if (cursor == digitsStart || cursor >= line.Length || line[cursor] != ']')
        {
            return line;
        }
        // Fails on overflow, such as "[speaker 99999999999]", which leaves the line unchanged.
        if (!int.TryParse(
                line.AsSpan(digitsStart, cursor - digitsStart),
                NumberStyles.None,
                CultureInfo.InvariantCulture,
                out int number))
        {
            return line;
        }
        if (!names.TryGetValue(number, out var name))
        {
            return line;
        }
        // Only the tag is replaced; the stamp and the rest of the line stay: "[01:23] [speaker 2]
        // hi" with 2 named Host becomes "[01:23] [Host] hi".
        return line[..body] + "[" + name + "]" + line[(cursor + 1)..];
    }

    /// <summary>The index of the closing bracket of a leading word stamp, or null.</summary>
    private static int? StampEnd(string line)
    {
        int parts = 0;
        int digits = 0;
        for (int i = 1; i < line.Length; i++)
        {
            char c = line[i];
            if (c is >= '0' and <= '9')
            {
                digits++;
            }
            else if (c == ':')
            {
                if (digits == 0)
                {
                    return null;
                }
                parts++;
                digits = 0;
            }
            else if (c == ']')
            {
                // One or two colons, each after a non-empty digit run, and digits before the
                // bracket: "[1:02]" and "[1:02:03]" qualify; "[1:]", "[:5]" and "[12]" do not.
                return parts is 1 or 2 && digits > 0 ? i : null;
            }
            else
            {
                return null;
            }
        }
        return null;
    }

    /// <summary>
    /// The context line the polish LLM is sent: who each number already is, so it
    /// does not keep renumbering a voice the reader named.
    /// </summary>
    public static string? PromptLine(IReadOnlyDictionary<int, string> names)
    {
        var known = names
            .OrderBy(e => e.Key)
            .Select(e => string.Create(CultureInfo.InvariantCulture, $"speaker {e.Key} is {e.Value}"))
            .ToList();
        // Three or more take a serial comma: "speaker 1 is A, speaker 2 is B, and speaker 3 is C".
        return known.Count switch
        {
            0 => null,
            1 => "In the transcript, " + known[0] + ".",
            2 => $"In the transcript, {known[0]} and {known[1]}.",
            _ => $"In the transcript, {string.Join(", ", known[..^1])}, and {known[^1]}.",
        };
    }

    /// <summary>The names of this note's speakers, then other notes', without repeats that differ only in case.</summary>
    public static List<string> Suggestions(
        IReadOnlyDictionary<int, string> current,
        IEnumerable<IReadOnlyDictionary<int, string>> others)
    {
        // Names are compared lowercased, so the first spelling met wins: this note's, in speaker
        // order, before any other note's.
        var seen = new HashSet<string>(StringComparer.Ordinal);
        var offered = new List<string>();
        foreach (var name in current.OrderBy(e => e.Key).Select(e => e.Value)
            .Concat(others.SelectMany(o => o.OrderBy(e => e.Key).Select(e => e.Value))))
        {
            if (seen.Add(SwiftText.Lowercased(name)))
            {
                offered.Add(name);
            }
        }
        return offered;
    }

    /// <summary>The map as the sidecar keeps it: positive numbers only, values trimmed, nothing empty.</summary>
    public static SortedDictionary<int, string> Normalized(IReadOnlyDictionary<int, string> names)
    {
        var kept = new SortedDictionary<int, string>();
        foreach (var (number, value) in names)
        {
            // Zero and negative numbers are dropped, as are names that trim to empty.
            if (number > 0)
            {
                string name = SwiftText.TrimWhitespaceAndNewlines(value);
                if (name.Length > 0)
                {
                    kept[number] = name;
                }
            }
        }
        return kept;
    }

    /// <summary>A speaker number as typed: ASCII digits with an optional sign, within int's range.</summary>
    internal static int? ParseNumber(string text)
    {
        string digits = text.StartsWith('+') || text.StartsWith('-') ? text[1..] : text;
        // Rejects an empty string, a lone sign and any non-digit, leaving TryParse only the range
        // to check: "2147483648" gives null.
        if (digits.Length == 0 || !digits.All(c => c is >= '0' and <= '9'))
        {
            return null;
        }
        return int.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int value)
            ? value
            : null;
    }
}
