/*
 * Decides whether to offer an update by comparing the feed's version with the running version and,
 * when the feed sets a minimum, with the OS version. Version strings become numeric components
 * compared with zero padding. Any unparseable version, a rejected download URL or a too-old OS
 * yields UpToDate rather than an error. Decide relies on Feed.DownloadUrl to filter the URL first.
 */
using System.Globalization;
using AlviVik.Core.Text;

namespace AlviVik.Core.Updates;

/// <summary>
///     Pure "do we offer an update" decision.
///     No networking, no UI.
/// </summary>
public static class UpdateCheck
{
    public static Decision Decide(Feed feed, string current, IReadOnlyList<int> osVersion)
    {
        var target = Version.Parse(feed.Version);
        var running = Version.Parse(current);
        var url = feed.DownloadUrl;
        // Equal versions count as up to date, so feed 1.2 against running 1.2.0 offers nothing.
        if (target is null || running is null || url is null || target <= running)
            return new Decision.UpToDate();
        var minimum = feed.MinimumSystemVersion;
        if (minimum is not null)
        {
            // Joining with dots lets the same parser read the OS version, so [14, 2] becomes
            // "14.2". An empty list gives an empty string, which parses to null and withholds the
            // update.
            var os = Version.Parse(string.Join(".", osVersion.Select(v => v.ToString(CultureInfo.InvariantCulture))));
            var needed = Version.Parse(minimum);
            if (needed is null || os is null || os < needed)
                return new Decision.UpToDate();
        }

        // Carries the feed's raw version text, not the normalized form.
        return new Decision.UpdateAvailable(feed.Version, url);
    }

    public sealed record Version(IReadOnlyList<long> Components) : IComparable<Version>
    {
        /// Dotted-numeric parse. Each component must be non-empty ASCII digits and
        /// fit in `long`; anything else is `null`. This is what lets versions
        /// sort by numeric value rather than lexically.
        public static Version? Parse(string text)
        {
            if (text.Length == 0) return null;
            var parts = new List<long>();
            foreach (var piece in text.Split('.'))
            {
                // The digit check rejects signs, spaces and empty pieces such as in "1..2", so
                // TryParse can fail only on overflow past long.MaxValue.
                if (piece.Length == 0 || !piece.All(char.IsAsciiDigit)) return null;
                if (!long.TryParse(piece, NumberStyles.None, CultureInfo.InvariantCulture, out var n)) return null;
                parts.Add(n);
            }

            return new Version(parts);
        }

        /// Pads the shorter with zeros, so 1.2 == 1.2.0 and 1.10 > 1.9.
        public int CompareTo(Version? other)
        {
            if (other is null) return 1;
            var n = Math.Max(Components.Count, other.Components.Count);
            for (var i = 0; i < n; i++)
            {
                // Missing components read as zero. For 1.10 against 1.9, index 1 compares 10 with
                // 9 and returns 1.
                var a = i < Components.Count ? Components[i] : 0;
                var b = i < other.Components.Count ? other.Components[i] : 0;
                if (a != b) return a < b ? -1 : 1;
            }

            return 0;
        }

        public bool Equals(Version? other) => other is not null && CompareTo(other) == 0;

        public override int GetHashCode()
        {
            // Trailing zeros are dropped so that 1.2 and 1.2.0, which Equals treats as equal, also
            // hash alike.
            IEnumerable<long> significant = Components.Reverse().SkipWhile(c => c == 0);
            return significant.Aggregate(17, (h, c) => (h * 31) + c.GetHashCode());
        }

        public override string ToString() => string.Join(".", Components.Select(c => c.ToString(CultureInfo.InvariantCulture)));

        public static bool operator <(Version a, Version b) => a.CompareTo(b) < 0;

        public static bool operator >(Version a, Version b) => a.CompareTo(b) > 0;

        public static bool operator <=(Version a, Version b) => a.CompareTo(b) <= 0;

        public static bool operator >=(Version a, Version b) => a.CompareTo(b) >= 0;
    }

    public sealed record Feed(
        string Version,
        string? MinimumSystemVersion,
        string? Url,
        string Notes,
        string? BuildDate = null)
    {
        /// The URL the decision carries and the app later opens. Only the scheme
        /// check lives here; the platform layer owns the navigation.
        public string? DownloadUrl
        {
            get
            {
                var parsed = SwiftUrl.Parse(Url, true);
                // The URL is kept only when it has a non-empty host and an https scheme in any
                // letter case. Otherwise this is null, and Decide then reports UpToDate.
                return parsed is { Host: { Length: > 0 } } &&
                       string.Equals(parsed.Scheme, "https", StringComparison.OrdinalIgnoreCase)
                    ? Url
                    : null;
            }
        }
    }

    public abstract record Decision
    {
        /// <summary>
        /// The private constructor means only the nested records can derive, so every Decision is
        /// either UpToDate or UpdateAvailable.
        /// </summary>
        private Decision()
        {
        }

        public sealed record UpToDate : Decision;

        public sealed record UpdateAvailable(string Version, string Url) : Decision;
    }
}
