using System.Text.Json;

namespace AlviVik.Core.Updates;

/// <summary>
/// The public update feed — the file list the updater installs from. It must name a version newer
/// than the running one, and every file it names must verify against a signature the feed itself
/// cannot forge.
/// </summary>
public sealed record AppUpdateFeed(
    string Version,
    string BuildDate,
    string Notes,
    IReadOnlyList<AppUpdateFile> Files)
{
    /// <summary>Where the feed lives.</summary>
    public static string FeedUrl => Server + "windows-update.json";

    /// <summary>Every file url must live under the same origin as the feed.</summary>
    public static string FilePrefix => Server + "updates/";

    /// <summary>The maker's server, or the one ALVIVIK_UPDATE_SERVER names in its place.</summary>
    private static string Server => Environment.GetEnvironmentVariable("ALVIVIK_UPDATE_SERVER") ?? "https://downloads.example/";

    /// <summary>Null when the JSON is not a feed we can trust: malformed, an unparsable version, a
    /// missing field, or any file that is not a well-formed signed entry.</summary>
    public static AppUpdateFeed? Parse(byte[] json)
    {
        try
        {
            using var doc = JsonDocument.Parse(json);
            var root = doc.RootElement;
            if (root.ValueKind != JsonValueKind.Object) return null;

            var version = Text(root, "version");
            var date = Text(root, "buildDate");
            // Only the date's shape is checked; month and day ranges are not.
            if (version is null || UpdateCheck.Version.Parse(version) is null || date is null || !IsIsoDate(date))
                return null;
            var notes = Text(root, "notes");

            if (!root.TryGetProperty("files", out var filesEl) || filesEl.ValueKind != JsonValueKind.Array)
                return null;
            var files = new List<AppUpdateFile>();
            foreach (var f in filesEl.EnumerateArray())
            {
                // One bad entry rejects the whole feed rather than being skipped.
                if (f.ValueKind != JsonValueKind.Object) return null;
                var path = Text(f, "path");
                var url = Text(f, "url");
                var sha = Text(f, "sha256");
                var sig = Text(f, "signature");
                if (path is null || url is null || sha is null || sig is null) return null;
                // TryGetInt64 fails for fractions and out-of-range values, so bytes is a positive
                // whole number.
                if (!f.TryGetProperty("bytes", out var bytesEl) || bytesEl.ValueKind != JsonValueKind.Number
                    || !bytesEl.TryGetInt64(out var bytes) || bytes <= 0) return null;

                var file = new AppUpdateFile(path, url, sha, bytes, sig);
                if (!file.IsWellFormed) return null;
                files.Add(file);
            }
            // Paths are compared case-insensitively, because two entries differing only by case
            // would be the same file on Windows.
            if (files.Count == 0 || files.Select(f => f.Path.ToUpperInvariant()).Distinct().Count() != files.Count)
                return null;
            return new AppUpdateFeed(version, date, notes, files);
        }
        catch (JsonException)
        {
            // Only JSON errors become null; any other exception reaches the caller.
            return null;
        }
    }

    /// <summary>The notice shown for this feed. Decided by the feed's version (it must name
    /// something newer than currentVersion); the update window comes from the feed's BuildDate and
    /// updatesUntil.</summary>
    public UpdateNotice.Notice Decide(string currentVersion, string updatesUntil)
    {
        var next = UpdateCheck.Version.Parse(Version);
        var current = UpdateCheck.Version.Parse(currentVersion);
        // An unparsable version on either side, an equal version or an older one all give None.
        return next is not null && current is not null && next > current
            ? UpdateNotice.Of(new UpdateCheck.Decision.UpdateAvailable(Version, FeedUrl),
                              UpdateWindow.Of(BuildDate, updatesUntil))
            : new UpdateNotice.Notice.None();
    }

    private static string? Text(JsonElement e, string name) =>
        e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

    private static bool IsIsoDate(string s) =>
        s.Length == 10 && s[4] == '-' && s[7] == '-'
        && s.Where((c, i) => i != 4 && i != 7).All(char.IsAsciiDigit);
}

/// <summary>One file in the feed: where it lives, what it must be, and what must be signed.</summary>
public sealed record AppUpdateFile(string Path, string Url, string Sha256, long Bytes, string Signature)
{
    public bool IsWellFormed =>
        IsSafeRelativePath(Path)
        && Url.StartsWith(AppUpdateFeed.FilePrefix, StringComparison.Ordinal) && Url.Length > AppUpdateFeed.FilePrefix.Length
        && !Url[AppUpdateFeed.FilePrefix.Length..].Contains('/', StringComparison.Ordinal)
        && Sha256.Length == 64 && Sha256.All(char.IsAsciiHexDigitLower)
        && IsBase64(Signature, 64);

    /// <summary>A file path the installer may be told about: relative, no escape, ASCII, in the root or
    /// in subdirectories separated by '/'.</summary>
    public static bool IsSafeRelativePath(string path) =>
        !string.IsNullOrEmpty(path) && path.Length <= 200
        && path.Split('/').All(p => p.Length > 0 && p != "." && p != ".." && !p.StartsWith('.')
            && p.All(c => char.IsAsciiLetterOrDigit(c) || c is '-' or '.' or '_'));

    private static bool IsBase64(string s, int bytes)
    {
        // Three spare bytes let slightly longer decodings succeed and then fail on the length
        // check. Anything longer fails to decode.
        Span<byte> buf = stackalloc byte[bytes + 3];
        return Convert.TryFromBase64String(s, buf, out var written) && written == bytes;
    }
}
