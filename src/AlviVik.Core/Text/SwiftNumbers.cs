/*
 * Parses numbers by Swift's rules: SwiftInt screens sign and digits before int.TryParse, and
 * SwiftDouble screens whitespace, sign and special words, sending decimal text to double.TryParse
 * and hexadecimal to TryParseHex. CFormat formats fixed-point text in the invariant culture.
 */
using System.Globalization;
using System.Numerics;

namespace AlviVik.Core.Text;

/// <summary>Swift's <c>Int(String)</c>: an optional sign and ASCII digits, nothing else.</summary>
public static class SwiftInt
{
    public static int? Parse(string text)
    {
        var digits = text.StartsWith('+') || text.StartsWith('-') ? text[1..] : text;
        // Empty text or a lone sign gives null here; overflow, e.g. "2147483648", gives null from
        // TryParse.
        if (digits.Length == 0 || !digits.All(char.IsAsciiDigit))
        {
            return null;
        }
        return int.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var value) ? value : null;
    }
}

/// <summary>
/// Swift's <c>Double(String)</c>: decimal or hexadecimal with an optional sign and exponent,
/// or <c>inf</c>/<c>infinity</c>/<c>nan</c>; no surrounding whitespace.
/// </summary>
public static class SwiftDouble
{
    public static bool TryParse(string text, out double value)
    {
        value = 0;
        // Empty text and edge whitespace give false.
        if (text.Length == 0 || char.IsWhiteSpace(text[0]) || char.IsWhiteSpace(text[^1]))
        {
            return false;
        }
        var sign = text[0] == '-' ? -1.0 : 1.0;
        var body = text[0] is '-' or '+' ? text[1..] : text;
        // Special words match in any case after the sign, so "-Inf" gives negative infinity; nan
        // ignores the sign.
        switch (body.ToLowerInvariant())
        {
            case "inf" or "infinity": value = sign * double.PositiveInfinity; return true;
            case "nan": value = double.NaN; return true;
        }
        if (body.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
        {
            return TryParseHex(body[2..], sign, out value);
        }
        // Only a body starting with a digit or dot goes on; the whole text, sign included, is then
        // parsed, e.g. "-1.5e3" gives -1500.
        if (body.Length == 0 || !(char.IsAsciiDigit(body[0]) || body[0] == '.'))
        {
            return false;
        }
        return double.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent,
            CultureInfo.InvariantCulture, out value);
    }

    private static bool TryParseHex(string body, double sign, out double value)
    {
        value = 0;
        int p = body.IndexOfAny(['p', 'P']);
        string mantissa = p < 0 ? body : body[..p];
        int exponent = 0;
        // The p exponent is optional but must be an integer when present: "0x1p4" gives 16, "0x1p"
        // false.
        if (p >= 0 && !int.TryParse(body[(p + 1)..], NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out exponent))
        {
            return false;
        }
        int dot = mantissa.IndexOf('.');
        string digits = dot < 0 ? mantissa : mantissa.Remove(dot, 1);
        if (digits.Length == 0 || !digits.All(char.IsAsciiHexDigit))
        {
            return false;
        }
        // The leading 0 stops a high first digit such as F from being read as a negative sign bit.
        var integer = BigInteger.Parse("0" + digits, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
        int fraction = dot < 0 ? 0 : mantissa.Length - dot - 1;
        // Each fraction digit is four bits: "0x1.8p1" gives 0x18 × 2^(1−4) = 3.
        value = sign * (double)integer * Math.Pow(2, exponent - 4 * fraction);
        return true;
    }
}

/// <summary>C's <c>printf</c> number formats, always with the invariant culture.</summary>
public static class CFormat
{
    /// <summary><c>%.{digits}f</c>.</summary>
    public static string Fixed(double value, int digits) =>
        value.ToString("F" + digits.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
}
