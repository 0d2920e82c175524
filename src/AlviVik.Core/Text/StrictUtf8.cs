using System.Text;

namespace AlviVik.Core.Text;

/// <summary>
/// UTF-8 that refuses what isn't UTF-8, in both directions: a file that doesn't decode is
/// reported, never read with replacement characters and written back damaged.
/// </summary>
public static class StrictUtf8
{
    /// <summary>No byte order mark; throws on invalid data.</summary>
    public static readonly Encoding Encoding = new UTF8Encoding(encoderShouldEmitUTF8Identifier: false, throwOnInvalidBytes: true);

    /// <summary>The text's bytes; throws <see cref="EncoderFallbackException"/> for a lone surrogate.</summary>
    public static byte[] Bytes(this string text) => Encoding.GetBytes(text);

    /// <summary>The text, or null when the bytes are not valid UTF-8.</summary>
    public static string? Decode(byte[] bytes)
    {
        try
        {
            // A leading byte order mark is not stripped and stays in the text as U+FEFF.
            return Encoding.GetString(bytes);
        }
        catch (DecoderFallbackException)
        {
            // The result is null, not empty, because an empty byte array still decodes to "".
            return null;
        }
    }
}
