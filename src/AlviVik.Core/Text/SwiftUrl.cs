using System.Text;

namespace AlviVik.Core.Text;

/// <summary>
/// The parts of a URL that Foundation's <c>URL(string:encodingInvalidCharacters:)</c> gives:
/// the scheme, the host of an authority, and the raw rest (path, query and fragment).
/// </summary>
public sealed class SwiftUrl
{
    private SwiftUrl(string scheme, string? host, string tail)
    {
        Scheme = scheme;
        Host = host;
        Tail = tail;
    }

    public string Scheme { get; }

    /// <summary>The host, percent-decoded; null when the URL has no authority.</summary>
    public string? Host { get; }

    /// <summary>Everything after the authority, as written.</summary>
    public string Tail { get; }

    /// <summary>
    /// Null for text that is not an absolute URL. Characters a URL can't hold are
    /// percent-encoded when <paramref name="encodingInvalidCharacters"/> is set, refused when not.
    /// </summary>
    public static SwiftUrl? Parse(string? text, bool encodingInvalidCharacters)
    {
        if (text is null)
        {
            return null;
        }
        var builder = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            // A % that starts two hex digits is an existing escape and is kept. Any other % is
            // treated like an invalid character.
            bool escape = c == '%' && i + 2 < text.Length
                && Uri.IsHexDigit(text[i + 1]) && Uri.IsHexDigit(text[i + 2]);
            if (IsUrlCharacter(c) || escape)
            {
                builder.Append(c);
            }
            else if (!encodingInvalidCharacters)
            {
                return null;
            }
            else
            {
                // A surrogate pair is encoded as one code point, and each UTF-8 byte becomes an
                // uppercase escape: "é" becomes %C3%A9 and a space becomes %20.
                int length = char.IsSurrogatePair(text, i) ? 2 : 1;
                foreach (byte b in Encoding.UTF8.GetBytes(text.Substring(i, length)))
                {
                    builder.Append('%').Append(b.ToString("X2", System.Globalization.CultureInfo.InvariantCulture));
                }
                i += length - 1;
            }
        }
        string url = builder.ToString();
        int colon = url.IndexOf(':', StringComparison.Ordinal);
        // The scheme is checked after encoding, so a scheme with a space in it already holds %20
        // and fails. It must start with a letter: "1a:x" is refused, and so is ":x".
        if (colon <= 0 || !char.IsAsciiLetter(url[0])
            || !url[..colon].All(c => char.IsAsciiLetterOrDigit(c) || c is '+' or '-' or '.'))
        {
            return null;
        }
        string scheme = url[..colon], rest = url[(colon + 1)..];
        // Without "//" there is no authority, so "mailto:a@b" gives a null host and tail "a@b".
        if (!rest.StartsWith("//", StringComparison.Ordinal))
        {
            return new SwiftUrl(scheme, null, rest);
        }
        int end = rest.IndexOfAny(['/', '?', '#'], 2);
        string authority = end < 0 ? rest[2..] : rest[2..end];
        string tail = end < 0 ? "" : rest[end..];
        // User info is dropped up to the last @.
        string hostPort = authority[(authority.LastIndexOf('@') + 1)..];
        // For a bracketed host, the port colon follows "]". With no "]:" the sum is 0, and the
        // whole bracketed text, brackets included, becomes the host. "[::1]:80" gives "[::1]" and
        // "example.com:8080" gives "example.com".
        int portColon = hostPort.StartsWith('[') ? hostPort.IndexOf("]:", StringComparison.Ordinal) + 1 : hostPort.LastIndexOf(':');
        string host = portColon > 0 ? hostPort[..portColon] : hostPort;
        // An empty authority gives host "", not null. A host whose escapes don't decode as UTF-8
        // also gives null.
        return new SwiftUrl(scheme, PercentDecode(host), tail);
    }

    /// <summary><c>removingPercentEncoding</c>: null for a bad escape or bytes that are not UTF-8.</summary>
    public static string? PercentDecode(string text)
    {
        var bytes = new List<byte>();
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] != '%')
            {
                bytes.AddRange(Encoding.UTF8.GetBytes(text[i].ToString()));
                continue;
            }
            // "%4" at the end, or "%zz", makes the whole result null.
            if (i + 2 >= text.Length || !Uri.IsHexDigit(text[i + 1]) || !Uri.IsHexDigit(text[i + 2]))
            {
                return null;
            }
            bytes.Add(Convert.ToByte(text.Substring(i + 1, 2), 16));
            i += 2;
        }
        return StrictUtf8.Decode(bytes.ToArray());
    }

    private static bool IsUrlCharacter(char c) =>
        char.IsAsciiLetterOrDigit(c) || "-._~:/?#[]@!$&'()*+,;=".Contains(c);
}
