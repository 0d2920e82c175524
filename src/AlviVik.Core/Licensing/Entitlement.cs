using System;
using AlviVik.Core.Panel;
using AlviVik.Core.Text;

namespace AlviVik.Core.Licensing;

/// Deep-link activation: alvivik://activate?key=&lt;license&gt;, strict, host-first.
public static class ActivationUrl
{
    public const string Scheme = "alvivik";
    public const string ActivateHost = "activate";
    public const string KeyParameter = "key";

    /// The pasted license key the URL carries, or null when the link is
    /// not an activation URL. Strict, host-first: a fragment is refused,
    /// and exactly one `key` parameter is required, percent-decoded.
    public static string Key(string link)
    {
        // Parses without percent-decoding the whole link, so the query is split and decoded per
        // part below.
        SwiftUrl? url = SwiftUrl.Parse(link, false);
        string? host = url?.Host;
        if (host is null || !string.Equals(url.Scheme, Scheme, StringComparison.OrdinalIgnoreCase))
            return null;
        if (SwiftText.Lowercased(host) != ActivateHost)
            return null;
        string tail = url.Tail;
        int question = tail.IndexOf('?', StringComparison.Ordinal), fragment = tail.IndexOf('#', StringComparison.Ordinal);
        // A '#' before the '?' means the query sits inside the fragment, so the link is refused.
        if (question < 0 || fragment >= 0 && fragment < question) return null;
        string raw = fragment >= 0 ? tail[(question + 1)..fragment] : tail[(question + 1)..];
        if (raw.Length == 0) return null;
        string[] parts = raw.Split('&');
        // Exactly one parameter: "key=A&x=B" is refused, not reduced to its key.
        if (parts.Length != 1) return null;
        var pair = parts[0];
        int equals = pair.IndexOf('=', StringComparison.Ordinal);
        if (equals < 0 || SwiftUrl.PercentDecode(pair[..equals]) != KeyParameter) return null;
        string? key = SwiftUrl.PercentDecode(pair[(equals + 1)..]);
        // A key that is only whitespace returns null, not an empty string.
        return key is null ? null : (SwiftText.TrimWhitespaceAndNewlines(key) is { Length: > 0 } trimmed ? trimmed : null);
    }
}
