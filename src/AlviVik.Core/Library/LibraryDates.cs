using System.Globalization;
using System.Text.RegularExpressions;

namespace AlviVik.Core.Library;

/// <summary>
/// The library's date formatting, byte for byte (LibraryDates.swift). Formatting is the one
/// place a locale change cannot be reviewed from source alone, so every culture-sensitive
/// call pins the invariant culture, and the decimal separator is spelled out in every format
/// that writes a number, since the ambient culture on a German or French machine writes a
/// comma and a hand-written port that uses it is wrong on that machine and nowhere else.
/// </summary>
public static partial class LibraryDates
{
    /// <summary>
    /// Reads the ISO 8601 dates the service writes ("2026-08-10T13:45:38.1234567-05:00"); the
    /// fractional part is optional and the offset is Z or plus/minus HH:MM (colon optional).
    /// Null where the text does not match or names no valid date.
    /// </summary>
    public static DateTimeOffset? Parse(string text)
    {
        // Part is only called after the Success check, so no group is read from a failed match.
        Match m = IsoPattern().Match(text);

        // Groups follow the pattern: 1–6 are date and time, 7 is the fraction with its dot, 8 the
        // whole offset, 9 its sign, 10–11 its hours and minutes.
        int Part(int group) => int.Parse(m.Groups[group].Value, CultureInfo.InvariantCulture);

        if (!m.Success)
        {
            return null;
        }

        TimeSpan offset = TimeSpan.Zero;
        // "Z" is UTC. Otherwise "-05:00" gives minus five hours.
        if (m.Groups[8].Value != "Z")
        {
            TimeSpan magnitude = new(Part(10), Part(11), 0);
            offset = m.Groups[9].Value == "-" ? -magnitude : magnitude;
        }

        try
        {
            // Month 13, 30 February, hour 24 or an offset beyond ±14 hours throw
            // ArgumentOutOfRangeException, which gives null below.
            DateTimeOffset date = new(
                Part(1), Part(2), Part(3), Part(4), Part(5), Part(6), offset);

            // Group 7 keeps its dot, so "0" + ".1234567" reads as 0.1234567. That rounds to
            // 1,234,567 ticks, and digits past the seventh round away.
            double fraction = m.Groups[7].Success
                ? double.Parse("0" + m.Groups[7].Value, CultureInfo.InvariantCulture)
                : 0;
            // AddTicks past the calendar's last instant throws the same exception, so that also
            // gives null.
            return date.AddTicks((long)Math.Round(fraction * TimeSpan.TicksPerSecond));
        }
        catch (ArgumentOutOfRangeException)
        {
            return null;
        }
    }

    /// <summary>
    /// [0-9] rather than \d, since \d also matches non-ASCII digits. \z rather than $, since $
    /// would accept a trailing newline.
    /// </summary>
    [GeneratedRegex(
        @"^([0-9]{4})-([0-9]{2})-([0-9]{2})T([0-9]{2}):([0-9]{2}):([0-9]{2})(\.[0-9]+)?(Z|([+-])([0-9]{2}):?([0-9]{2}))\z",
        RegexOptions.CultureInvariant)]
    private static partial Regex IsoPattern();

    /// <summary>
    /// The list's relative time ("just now", "3m ago"), or null from a week on, where the
    /// caller writes the date itself. Integer division, which truncates, and
    /// "m" and "h" and "d" lower case; "just now" under a minute.
    /// </summary>
    public static string? Relative(DateTimeOffset date, DateTimeOffset now)
    {
        // A date in the future gives a negative age and reads "just now".
        double age = (now - date).TotalSeconds;
        CultureInfo culture = CultureInfo.InvariantCulture;

        if (age < 60)
        {
            return "just now";
        }
        if (age < 3600)
        {
            // The cast truncates: 119 s is "1m ago" and 3599 s is "59m ago".
            return ((long)(age / 60)).ToString(culture) + "m ago";
        }
        if (age < 86400)
        {
            return ((long)(age / 3600)).ToString(culture) + "h ago";
        }
        if (age < 604800)
        {
            return ((long)(age / 86400)).ToString(culture) + "d ago";
        }
        return null;
    }

    /// <summary>"1h 2m", "3m 20s", "45s": the mark in seconds, or null where there
    /// is no real duration (unknown, zero, non-finite).</summary>
    public static string? FormatDuration(double? seconds)
    {
        // `is not > 0` catches null, zero, negatives and NaN. The IsFinite check is left to catch
        // positive infinity.
        if (seconds is not > 0 || !double.IsFinite(seconds.Value))
        {
            return null;
        }

        // Rounding comes first, so 0.4 s becomes "0s", and 3599.6 s becomes 3600, which prints "1h
        // 0m". Once there are hours, seconds are dropped.
        long total = (long)Math.Round(seconds.Value, MidpointRounding.AwayFromZero);
        CultureInfo culture = CultureInfo.InvariantCulture;
        long hours = total / 3600, minutes = total % 3600 / 60, secs = total % 60;

        return hours > 0 ? string.Create(culture, $"{hours}h {minutes}m")
            : minutes > 0 ? string.Create(culture, $"{minutes}m {secs}s")
            : string.Create(culture, $"{secs}s");
    }

    /// <summary>"3 hours, 47 minutes", "25 seconds": the mark in seconds for speech, or null
    /// where there is no real duration. Hours and minutes together, since an hour alone hides
    /// how much of it is left; plural "s" unless the unit is exactly one.</summary>
    public static string? SpokenDuration(double? seconds)
    {
        if (seconds is not > 0 || !double.IsFinite(seconds.Value))
        {
            return null;
        }

        // 0.3 s rounds to 0 and reads "0 seconds"; 3661 s reads "1 hour, 1 minute".
        long total = (long)Math.Round(seconds.Value, MidpointRounding.AwayFromZero);
        long hours = total / 3600, minutes = total % 3600 / 60, secs = total % 60;

        static string Unit(long n, string name) =>
            n.ToString(CultureInfo.InvariantCulture) + " " + name + (n == 1 ? "" : "s");

        if (hours > 0)
        {
            return minutes > 0
                ? $"{Unit(hours, "hour")}, {Unit(minutes, "minute")}"
                : Unit(hours, "hour");
        }
        if (minutes > 0)
        {
            return secs > 0
                ? $"{Unit(minutes, "minute")}, {Unit(secs, "second")}"
                : Unit(minutes, "minute");
        }
        return Unit(secs, "second");
    }

    /// <summary>The playback clock and the player bar: "m:ss", with an hour group only
    /// for an hour or more ("4:32", "1:02:37").</summary>
    public static string Clock(double seconds)
    {
        // NaN, infinities, zero and negative values all read "0:00".
        if (!double.IsFinite(seconds) || seconds <= 0)
        {
            return "0:00";
        }

        long total = (long)Math.Round(seconds, MidpointRounding.AwayFromZero);
        CultureInfo culture = CultureInfo.InvariantCulture;
        long hours = total / 3600, minutes = total % 3600 / 60, secs = total % 60;

        // Minutes are unpadded without hours and padded with them: 272 s gives "4:32", and 3757 s
        // gives "1:02:37".
        return hours > 0
            ? string.Create(culture, $"{hours}:{minutes:D2}:{secs:D2}")
            : string.Create(culture, $"{minutes}:{secs:D2}");
    }
}
