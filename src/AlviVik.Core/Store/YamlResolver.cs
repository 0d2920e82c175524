namespace AlviVik.Core.Store;

/// <summary>
/// Which plain scalars the YAML 1.1 core schema (what PyYAML's SafeLoader uses) reads
/// as something other than a string, per PyYAML's `resolver.py`. yaml.dll parses
/// YAML 1.2, so the verifier can't speak for YAML 1.1: a value 1.2 left as text might
/// have been resolved by 1.1. Every call site must be an AND-NOT / only-in-direction
/// guard -- never override when this returns true.
/// </summary>
internal static class YamlResolver
{
    /// <summary>
    /// Matches <c>resolver.py</c>'s Python <c>.match()</c>: ASCII throughout. Non-ASCII
    /// input resolves to a string in every ladder, so the callers' non-content fast
    /// paths stay correct.
    /// </summary>
    private static bool IsAscii(string text)
    {
        foreach (var c in text)
        {
            if (c > '~')
            {
                return false;
            }
        }
        return true;
    }

    // yes/no/true/false/on/off in every case spelling PyYAML's bool regexp accepts
    // ('[yY](es|ES|...)' etc. -- single-mixed-case forms like yEs / tRue don't resolve).
    private static readonly HashSet<string> Bools = new(StringComparer.Ordinal)
    {
        "yes", "Yes", "YES", "no", "No", "NO",
        "true", "True", "TRUE", "false", "False", "FALSE",
        "on", "On", "ON", "off", "Off", "OFF",
    };

    /// <summary>True when the YAML 1.1 core schema resolves <paramref name="text"/> to a
    /// non-string type. One guard: <em>never</em> override yaml.dll's 1.2 string verdict
    /// when this returns false; see the class doc for why.</summary>
    public static bool ResolvesToNonString(string text)
    {
        // Non-ASCII text is rejected before any table lookup, so it always reads as a string.
        if (!IsAscii(text))
        {
            return false;
        }

        if (text.Length == 0)
        {
            return true; // `- !!null ""`
        }

        if (Bools.Contains(text) || IsNull(text))
        {
            return true;
        }

        if (text is "<<" or "=" or "!" or "&" or "*")
        {
            return true; // YAML 1.1 `<<` merge key, `=` value key, and the indicator characters.
        }

        // Any one shape is enough; the order matters only for cost.
        return MatchesInt(text) || MatchesFloat(text) || TimestampParts(text) is not null;
    }

    /// <summary>yaml/resolver.py's null alternation ('~', 'null', 'Null', 'NULL', or
    /// empty).</summary>
    private static bool IsNull(string t) => t is "" or "~" or "null" or "Null" or "NULL";

    // ── resolver.py int regexp: sign ([-+]), then exactly one alternative.

    private static bool MatchesInt(string c)
    {
        var i = 0;
        if (i < c.Length && (c[i] is '-' or '+'))
        {
            i++;
        }

        var rest = c[i..];
        if (rest.Length == 0)
        {
            return false; // `sign?` alone matches but the alternation needs digits.
        }

        // "0b" or "0x" alone is too short for these branches; it reaches the octal branch and
        // fails there on the letter.
        if (rest.Length >= 3 && rest[0] == '0' && rest[1] == 'b')
        {
            return AllOf(rest[2..], "01_");
        }
        if (rest.Length >= 3 && rest[0] == '0' && rest[1] == 'x')
        {
            return AllOf(rest[2..], "0123456789abcdefABCDEF_");
        }
        // Any other value with a leading 0 and more characters is octal, so "09" fails here;
        // MatchesFloat rejects it too, and it stays a string.
        if (rest.Length >= 2 && rest[0] == '0')
        {
            return AllOf(rest[1..], "01234567_"); // `[0-7_]+` -- underscore may lead (`0_10`).
        }
        if (rest == "0")
        {
            return true;
        }
        if (!IsDigit(rest[0]) || rest[0] == '0')
        {
            return false;
        }

        var j = 1;
        while (j < rest.Length && (IsDigit(rest[j]) || rest[j] == '_'))
        {
            j++; // `[1-9][0-9_]*`
        }
        // A ':'-tail makes it a base-60 int, e.g. "190:20:30".
        return j == rest.Length || MatchesSexagesimalTail(rest[j..], allowFraction: false);
    }

    // ── resolver.py float regexp: a special token first, else
    // ([-+]?(\.[0-9][0-9_]*|[0-9][0-9_]*(\.[0-9_]*)?))(<exp>)? | <sexagesimal>.

    private static bool MatchesFloat(string c)
    {
        // NaN tokens take no sign. "-.nan" falls through, and because it is signed the leading-dot
        // branch is skipped, so it stays a string.
        if (c is ".nan" or ".NaN" or ".NAN")
        {
            return true;
        }

        var i = 0;
        bool signed = false;
        if (i < c.Length && (c[i] is '-' or '+'))
        {
            i++;
            signed = true;
        }
        var rest = c[i..];
        // Unlike NaN, infinity may carry a sign: "-.inf" and "+.Inf" resolve.
        if (rest is ".inf" or ".Inf" or ".INF")
        {
            return true;
        }
        if (rest.Length == 0)
        {
            return false; // `sign?` matches empty, but every alternative needs digits.
        }

        // Only an unsigned value may lead with '.' (`\.[0-9][0-9_]*`).
        if (!signed && rest[0] == '.')
        {
            if (rest.Length < 2 || !IsDigit(rest[1]))
            {
                return false;
            }

            var j = 2;
            while (j < rest.Length && (IsDigit(rest[j]) || rest[j] == '_'))
            {
                j++;
            }
            return MatchesExponent(rest[j..]);
        }

        if (!IsDigit(rest[0]))
        {
            return false; // sexagesimal leads with digits too.
        }

        var k = 1;
        while (k < rest.Length && (IsDigit(rest[k]) || rest[k] == '_'))
        {
            k++;
        }
        // Example: "1_000.5e+3" resolves; the fraction may be empty or underscores only.
        if (k < rest.Length && rest[k] == '.')
        {
            var m = k + 1;
            while (m < rest.Length && (IsDigit(rest[m]) || rest[m] == '_'))
            {
                m++; // `[0-9_]*` -- `30.` resolves.
            }
            return MatchesExponent(rest[m..]);
        }

        // No '.' after the integer part: `30e-5`/`938e33` don't resolve (no exponent
        // alternation here); only a ':'-tail with a fraction decides.
        return MatchesSexagesimalTail(rest[k..], allowFraction: true);
    }

    private static bool IsDigit(char c) => c is >= '0' and <= '9';

    /// <summary>resolver.py float alternation's exponent tail: nothing, or
    /// (e|E)[-+][0-9]+.</summary>
    private static bool MatchesExponent(string tail)
    {
        if (tail.Length == 0)
        {
            return true;
        }
        if (tail[0] is not ('e' or 'E'))
        {
            return false;
        }
        // The exponent needs an explicit sign and at least one digit: "1.5e+3" matches, "1.5e3"
        // doesn't.
        return tail.Length >= 3 && tail[1] is '-' or '+' && AllOf(tail[2..], "0123456789");
    }

    /// <summary>resolver.py's shared sexagesimal group: (:[0-5]?[0-9])+ for int, which must
    /// end the value, and (:[0-5]?[0-9])+\.[0-9_]* for float, which needs the fraction.
    /// A two-digit group must lead with 0-5.</summary>
    private static bool MatchesSexagesimalTail(string tail, bool allowFraction)
    {
        var i = 0;
        var groups = 0;
        while (i < tail.Length && tail[i] == ':')
        {
            var digits = 0;
            var m = i + 1;
            while (m < tail.Length && IsDigit(tail[m]) && digits < 2)
            {
                // A first digit of 6-9 with another digit after it leaves digits at 0 and the
                // value is rejected, so ":60" fails while ":7" and ":59" pass.
                if (digits == 0 && m + 1 < tail.Length && IsDigit(tail[m + 1]) && !"012345".Contains(tail[m], StringComparison.Ordinal))
                {
                    break; // a two-digit group leading with 6-9 can't match.
                }
                digits++;
                m++;
            }
            if (digits == 0)
            {
                return false; // `[0-5]?[0-9]` needs >= 1 digit after each ':'.
            }
            i = m;
            groups++;
        }
        if (groups == 0)
        {
            return false;
        }
        if (i == tail.Length)
        {
            return !allowFraction; // an int ends here; a float still needs the fraction.
        }
        if (!allowFraction || tail[i] != '.')
        {
            return false;
        }
        for (var f = i + 1; f < tail.Length; f++) // `\.[0-9_]*$`: nothing may follow.
        {
            if (!IsDigit(tail[f]) && tail[f] != '_')
            {
                return false;
            }
        }
        return true;
    }

    private static bool AllOf(string chars, string set)
    {
        // An empty digit run fails, so a prefix with nothing after it never matches.
        if (chars.Length == 0)
        {
            return false;
        }

        foreach (var c in chars)
        {
            if (set.IndexOf(c, StringComparison.Ordinal) < 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>resolver.py's <c>timestamp</c> and <c>date</c> shapes, split into their
    /// components. Non-null means the value has one of those shapes. Every field is
    /// straight component text (zone preserved as sign/hour/minute or Zulu);
    /// <c>Hour</c> null = the date form.</summary>
    public sealed record Parts(
        int Year, int Month, int Day, int? Hour, int Minute, int Second, string FractionDigits,
        char? TzSign, int TzHour, int TzMinute, bool Zulu);

    public static Parts? TimestampParts(string c)
    {
        // This method is public, so it repeats the ASCII guard rather than relying on
        // ResolvesToNonString.
        if (!IsAscii(c))
        {
            return null;
        }

        var i = 0;
        // The local function advances the shared cursor greedily, up to max digits. It returns
        // null when fewer than min are found; the cursor has still moved, but every caller then
        // returns null.
        int? Digits(int min, int max)
        {
            var n = 0;
            var taken = 0;
            while (i < c.Length && IsDigit(c[i]) && taken < max)
            {
                n = n * 10 + (c[i] - '0');
                i++;
                taken++;
            }
            return taken < min ? null : n;
        }

        // Both shapes need at least ten characters: the date form is exactly ten and any timestamp
        // is longer.
        if (c.Length < 10)
        {
            return null;
        }
        if (Digits(4, 4) is not { } y || i >= c.Length || c[i] != '-')
        {
            return null;
        }
        i++;
        if (Digits(1, 2) is not { } mo || i >= c.Length || c[i] != '-')
        {
            return null;
        }
        i++;
        if (Digits(1, 2) is not { } d)
        {
            return null;
        }
        if (i == c.Length)
        {
            // The date form must be exactly ten characters with dashes at 4 and 7, so "2001-12-14"
            // gives Parts(2001, 12, 14, null, ...) but "2001-1-2" gives null.
            return c.Length is 10 && c[4] == '-' && c[7] == '-' ? new Parts(y, mo, d, null, 0, 0, "", null, 0, 0, false) : null;
        }

        // Separator: one 'T'/'t', or a run of blanks; then h ':' mm ':' ss and an
        // optional \.[0-9]* fraction.
        if (c[i] is 'T' or 't')
        {
            i++;
        }
        else if (c[i] is ' ' or '\t')
        {
            // Only one 'T'/'t' is allowed, but any run of spaces and tabs separates date from
            // time.
            while (i < c.Length && (c[i] is ' ' or '\t'))
            {
                i++;
            }
        }
        else
        {
            return null;
        }
        if (Digits(1, 2) is not { } h || i >= c.Length || c[i] != ':')
        {
            return null;
        }
        i++;
        // Minutes and seconds must be exactly two digits, while the hour may be one.
        if (Digits(2, 2) is not { } mi || i >= c.Length || c[i] != ':')
        {
            return null;
        }
        i++;
        if (Digits(2, 2) is not { } s)
        {
            return null;
        }

        var frac = "";
        if (i < c.Length && c[i] == '.')
        {
            i++;
            var start = i;
            while (i < c.Length && IsDigit(c[i]))
            {
                i++;
            }
            // The fraction stays as text, so leading and trailing zeros survive: ".10" keeps "10".
            frac = c[start..i];
        }

        // Zone: optional blanks, then "Z", OR [-+] with one or two hour digits and an
        // optional ':mm'. The zone rides as components: Zulu = exact "Z", else the
        // sign/h/mm split of the matched [-+] token.
        var result = new Parts(y, mo, d, h, mi, s, frac, null, 0, 0, false);
        if (i == c.Length)
        {
            return result;
        }
        while (i < c.Length && (c[i] is ' ' or '\t'))
        {
            i++;
        }
        if (i == c.Length)
        {
            return null; // trailing blanks with no zone.
        }
        if (c[i] == 'Z')
        {
            i++;
            // Only an uppercase 'Z' that ends the value counts as Zulu.
            return i == c.Length ? result with { Zulu = true } : null;
        }
        if (c[i] is not ('-' or '+'))
        {
            return null;
        }
        var sign = c[i];
        i++;
        if (Digits(1, 2) is not { } zh)
        {
            return null;
        }
        var zm = 0;
        if (i < c.Length && c[i] == ':')
        {
            i++;
            if (Digits(2, 2) is not { } zmm)
            {
                return null;
            }
            zm = zmm;
        }
        // Example: "2001-12-14 21:59:43.10 -5" gives TzSign '-', TzHour 5, TzMinute 0.
        return i == c.Length ? result with { TzSign = sign, TzHour = zh, TzMinute = zm } : null;
    }
}
