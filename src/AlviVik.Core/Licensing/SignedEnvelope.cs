using System.Globalization;
using System.Text;
using System.Text.Json;
using AlviVik.Core.Text;

namespace AlviVik.Core.Licensing;

/// <summary>
/// Shared parsing for the signed documents: white-space removal, the "." split, base64url,
/// and standard-alphabet base64.
/// </summary>
internal static class SignedEnvelope
{
    public const int SignatureLength = 64;

    /// <summary>Removes white space, then splits on ".". Stripping is per text element: an
    /// element is dropped when its first scalar is white space.</summary>
    public static string[] Split(string text)
    {
        // White space may sit anywhere in the text, including inside the base64 pieces, and is
        // removed before splitting.
        var filtered = new StringBuilder(text.Length);
        var elements = StringInfo.GetTextElementEnumerator(text);
        while (elements.MoveNext())
        {
            // Whole text elements are kept or dropped. A space followed by a combining mark is
            // removed as one unit.
            var element = (string)elements.Current;
            var scalars = element.EnumerateRunes().GetEnumerator();
            if (!(scalars.MoveNext() && Rune.IsWhiteSpace(scalars.Current)))
            {
                filtered.Append(element);
            }
        }

        // Text without "." yields one piece, and adjacent dots yield empty pieces. Callers check
        // the piece count.
        return filtered.ToString().Split('.');
    }

    /// <summary>base64url with padding restored, then <see cref="Base64Decode"/>; an empty
    /// piece decodes to null.</summary>
    public static byte[]? Base64UrlDecode(string s)
    {
        // An empty piece decodes to null, never to an empty array, so callers can treat it as
        // malformed.
        if (s.Length == 0)
        {
            return null;
        }

        // After this mapping, standard '+' and '/' in the input are also accepted.
        var b = s.Replace('-', '+').Replace('_', '/');
        // "QQ" becomes "QQ==". A lone leftover character gets "===" and then fails, because its
        // group lacks a second data character.
        while (b.Length % 4 != 0)
        {
            b += "=";
        }

        return Base64Decode(b);
    }

    /// <summary>Standard-alphabet base64 over the text's strict UTF-8 bytes; null when the text
    /// cannot be encoded, the padding is short, or a character is outside the alphabet.</summary>
    public static byte[]? Base64Decode(string text)
    {
        byte[] bytes;
        try
        {
            bytes = StrictUtf8.Bytes(text);
        }
        catch (EncoderFallbackException)
        {
            return null;
        }

        // Empty text is valid and decodes to no bytes.
        if (bytes.Length == 0)
        {
            return [];
        }

        // '=' counts as padding only at the end. An '=' earlier in the text reaches Value and is
        // rejected.
        var lastData = Array.FindLastIndex(bytes, b => b != '=');
        if (lastData < 0)
        {
            return bytes.Length < 4 ? null : new byte[1];
        }

        var dataCount = lastData + 1;
        // The data length rounded up to a whole group: 6 data characters give 8. Unless the text
        // really holds that many characters, it is rejected, so padding must be present.
        var padded = dataCount % 4 == 0 ? dataCount : (dataCount / 4) * 4 + 4;
        if (padded > bytes.Length)
        {
            return null;
        }

        // The last group is always decoded separately below, even when it has four data
        // characters. "QUJD" has no full groups here and decodes to 3 bytes in the tail.
        var fullGroups = padded / 4 - 1;
        var output = new List<byte>(padded / 4 * 3);
        for (var g = 0; g < fullGroups; g++)
        {
            var s = g * 4;
            var a = Value(bytes[s]);
            var b = Value(bytes[s + 1]);
            var c = Value(bytes[s + 2]);
            var d = Value(bytes[s + 3]);
            if ((a | b | c | d) < 0)
            {
                return null;
            }

            // Four 6-bit values packed into 24 bits, then emitted as three bytes, high byte first.
            var triple = (a << 18) | (b << 12) | (c << 6) | d;
            output.Add((byte)(triple >> 16));
            output.Add((byte)(triple >> 8));
            output.Add((byte)triple);
        }

        var start = fullGroups * 4;
        // A third or fourth character that is absent or '=' contributes zero bits and no output
        // byte.
        var hasThird = start + 2 < bytes.Length && bytes[start + 2] != '=';
        var hasFourth = start + 3 < bytes.Length && bytes[start + 3] != '=';
        var v1 = Value(bytes[start]);
        // The second character is always required, so a group of one data character fails here.
        var v2 = Value(bytes[start + 1]);
        var v3 = hasThird ? Value(bytes[start + 2]) : 0;
        var v4 = hasFourth ? Value(bytes[start + 3]) : 0;
        if ((v1 | v2 | v3 | v4) < 0)
        {
            return null;
        }

        var restored = (v1 << 18) | (v2 << 12) | (v3 << 6) | v4;
        output.Add((byte)(restored >> 16));
        if (hasThird)
        {
            output.Add((byte)(restored >> 8));
        }

        if (hasFourth)
        {
            output.Add((byte)restored);
        }

        return output.ToArray();
    }

    /// <summary>A base64 character's six-bit value; negative for anything outside the
    /// alphabet.</summary>
    private static int Value(byte c) => c switch
    {
        >= (byte)'A' and <= (byte)'Z' => c - (byte)'A',
        >= (byte)'a' and <= (byte)'z' => c - (byte)'a' + 26,
        >= (byte)'0' and <= (byte)'9' => c - (byte)'0' + 52,
        (byte)'+' => 62,
        (byte)'/' => 63,
        _ => -1,
    };

    /// <summary>The document object's members, or null when the payload is not valid JSON or
    /// not a JSON object. Duplicate names are accepted with the first value winning.</summary>
    public static Dictionary<string, JsonElement>? Object(byte[] payload)
    {
        try
        {
            // Disposing the document frees its memory; Clone below copies each value so it
            // outlives this block.
            using var document = JsonDocument.Parse(payload);
            if (document.RootElement.ValueKind != JsonValueKind.Object)
            {
                return null;
            }

            // Names are compared ordinally, with no case folding or normalisation.
            var fields = new Dictionary<string, JsonElement>(StringComparer.Ordinal);
            foreach (var property in document.RootElement.EnumerateObject())
            {
                // Reading the name decodes its escapes, so a name that cannot be decoded throws
                // inside this try and rejects the whole payload.
                _ = property.Name;
                ValidateTree(property.Value);
                // TryAdd keeps the first occurrence of a repeated name.
                fields.TryAdd(property.Name, property.Value.Clone());
            }

            return fields;
        }
        catch (JsonException)
        {
            return null;
        }
        catch (InvalidOperationException)
        {
            return null;
        }
    }

    /// <summary>Reads every string and property name of a node, so that a bad one fails here.</summary>
    private static void ValidateTree(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.String:
                element.GetString();
                break;
            case JsonValueKind.Array:
                foreach (var item in element.EnumerateArray())
                {
                    ValidateTree(item);
                }

                break;
            case JsonValueKind.Object:
                foreach (var property in element.EnumerateObject())
                {
                    _ = property.Name;
                    ValidateTree(property.Value);
                }

                break;
        }
    }

    /// <summary>A member as an exact integer: JSON booleans are 1/0, numbers that are not a
    /// whole integer are rejected.</summary>
    public static long? Int(Dictionary<string, JsonElement> fields, string key)
    {
        if (!fields.TryGetValue(key, out var value))
        {
            return null;
        }

        switch (value.ValueKind)
        {
            case JsonValueKind.True:
                return 1;
            case JsonValueKind.False:
                return 0;
        }

        if (value.ValueKind != JsonValueKind.Number)
        {
            return null;
        }

        // Exact integers are read here. The fallback accepts whole-valued forms such as 1.0 or
        // 1e3.
        if (value.TryGetInt64(out var text))
        {
            return text;
        }

        // 2^63 itself is out of range for a long.
        return value.TryGetDouble(out var number) && number == Math.Floor(number)
            && number >= long.MinValue && number < 9.223372036854775808e18
            ? (long)number
            : null;
    }

    /// <summary>A member as a string; any other kind (null, bool, number, array, object) is null.</summary>
    public static string? String(Dictionary<string, JsonElement> fields, string key) =>
        fields.TryGetValue(key, out var value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;

    /// <summary>A member as a string array; anything that is not purely strings is null.</summary>
    public static List<string>? StringArray(Dictionary<string, JsonElement> fields, string key)
    {
        if (!fields.TryGetValue(key, out var value) || value.ValueKind != JsonValueKind.Array)
        {
            return null;
        }

        // An empty JSON array gives an empty list, not null.
        var strings = new List<string>();
        foreach (var item in value.EnumerateArray())
        {
            if (item.ValueKind != JsonValueKind.String)
            {
                return null;
            }

            strings.Add(item.GetString()!);
        }

        return strings;
    }
}
