using System;
using System.Globalization;
using System.Linq;
using AlviVik.Core.Text;

namespace AlviVik.Core.Store
{
    /// A timestamp exactly as a note header wrote it.
    ///
    /// `Truth` displays the header's timestamp. Where the header carries an
    /// offset, that is the truth as recorded. Where it does not, the note is in the
    /// store clock's zone — a known, settable reading — or, failing that, UTC, and
    /// either way the answer is *marked* as a guess rather than presented as truth.
    /// The guess and the recorded time are kept separate so the record is preserved.
    public sealed record NoteTimestamp(
        int Year, int Month, int Day,
        int Hour = 0, int Minute = 0, int Second = 0, int Microsecond = 0,
        int? UtcOffsetSeconds = null,
        bool HasTime = true)
    {
        /// The same day at 00:00, without an offset.
        public NoteTimestamp AtMidnight() =>
            new NoteTimestamp(Year, Month, Day, 0, 0, 0, 0, null, HasTime: true);

        // ---- ISO-8601 parsing. ----

        /// Parse a note header's ISO timestamp.
        ///
        /// Recognised: `YYYY-MM-DD`, `…THH`, `…THH:MM`, `…THH:MM:SS`, `…THH:MM:SS.ffffff`,
        /// and any of the time forms with `Z` or a numeric UTC offset.
        public static NoteTimestamp ParseIso(string text)
        {
            // Runes, not chars: a character outside the BMP is one element, so it fails a digit or
            // separator check as one unit rather than as two surrogate halves.
            var s = text.EnumerateRunes().Select(r => r.Value).ToArray();
            var i = 0;
            // reads exactly `count` ASCII digits, or fails
            int Digits(int count)
            {
                // Checked before the loop so it never indexes past the end; a short field fails
                // here, not with an index error.
                if (i + count > s.Length) { throw NoteException.BadTimestamp(text); }
                var v = 0;
                for (var k = 0; k < count; k++)
                {
                    if (s[i] < '0' || s[i] > '9') { throw NoteException.BadTimestamp(text); }
                    v = v * 10 + (s[i] - '0'); i++;
                }
                return v;
            }
            void Expect(char ch) { if (i >= s.Length || s[i] != ch) { throw NoteException.BadTimestamp(text); } i++; }

            var year = Digits(4); Expect('-'); var month = Digits(2); Expect('-'); var day = Digits(2);

            var hour = 0; var minute = 0; var second = 0; var micro = 0;
            if (i == s.Length)
            {
                return new NoteTimestamp(year, month, day, 0, 0, 0, 0, null, HasTime: true);
            }
            i++; hour = Digits(2); // the date/time separator
            if (i < s.Length && s[i] == ':')
            {
                i++; minute = Digits(2);
                if (i < s.Length && s[i] == ':')
                {
                    i++; second = Digits(2);
                    if (i < s.Length && s[i] == '.')
                    {
                        i++;
                        var digits = "";
                        while (i < s.Length && s[i] >= '0' && s[i] <= '9') { digits += (char)s[i]; i++; }
                        if (digits.Length == 0) { throw NoteException.BadTimestamp(text); }
                        // Truncated, not rounded: seven or more digits keep the first six.
                        if (digits.Length > 6) { digits = digits.Substring(0, 6); }
                        // Padded on the right so the fraction reads as microseconds: ".5" is
                        // 500000 and ".0012" is 1200.
                        micro = int.Parse(digits.PadRight(6, '0'), CultureInfo.InvariantCulture);
                    }
                }
            }
            if (i == s.Length)
            {
                return new NoteTimestamp(year, month, day, hour, minute, second, micro, null, HasTime: true);
            }
            if (s[i] == 'Z' || s[i] == 'z')
            {
                i++;
                if (i != s.Length) { throw NoteException.BadTimestamp(text); }
                return new NoteTimestamp(year, month, day, hour, minute, second, micro, 0, HasTime: true);
            }
            if (s[i] != '+' && s[i] != '-') { throw NoteException.BadTimestamp(text); }
            var sign = s[i] == '-' ? -1 : 1;
            i++;
            // Minutes, seconds and the colons between them are each optional: "+0530", "+05:30"
            // and "+05" give 19800, 19800 and 18000 seconds.
            var offset = Digits(2) * 3600;
            if (i < s.Length && s[i] == ':') { i++; }
            if (i < s.Length && s[i] >= '0' && s[i] <= '9') { offset += Digits(2) * 60; }
            if (i < s.Length && s[i] == ':') { i++; }
            if (i < s.Length && s[i] >= '0' && s[i] <= '9') { offset += Digits(2); }
            if (i != s.Length) { throw NoteException.BadTimestamp(text); }
            return new NoteTimestamp(year, month, day, hour, minute, second, micro, sign * offset, HasTime: true);
        }

        /// Write the timestamp back out as the header writes it.
        public string IsoFormat(char separator = 'T')
        {
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            var date = string.Create(inv, $"{Year:D4}-{Month:D2}-{Day:D2}");
            if (!HasTime) { return date; }
            var time = string.Create(inv, $"{Hour:D2}:{Minute:D2}:{Second:D2}");
            // A zero fraction is written as no fraction at all.
            if (Microsecond != 0) { time += "." + Microsecond.ToString("D6", inv); }
            if (UtcOffsetSeconds is { } off)
            {
                var abs = Math.Abs(off);
                var sign = off < 0 ? "-" : "+";
                // Hours and minutes are always written, seconds only when nonzero: -5400 writes
                // "-01:30", 3725 writes "+01:02:05".
                time += sign + string.Create(inv, $"{(abs / 3600):D2}:{(abs / 60 % 60):D2}");
                if (abs % 60 != 0) { time += ":" + (abs % 60).ToString("D2", inv); }
            }
            return date + separator + time;
        }

        // ---- Placing an instant in a zone, and back.

        /// Where an instant falls in a zone, as a wall-clock reading carrying its offset.
        public static NoteTimestamp Local(Instant instant, TimeZoneInfo zone)
        {
            var offset = OffsetSeconds(zone, instant.Seconds);
            // FromUtc on the shifted seconds gives the wall clock; the offset is attached so the
            // reading still names the same instant.
            return FromUtc(instant.Seconds + offset, instant.Microsecond) with { UtcOffsetSeconds = offset };
        }

        /// A reading holding no offset, read off a UTC wall clock.
        public static NoteTimestamp FromUtc(long seconds, int microsecond)
        {
            var days = seconds / 86400;
            var rem = seconds % 86400;
            // Division truncates toward zero, so a negative time borrows a day: -1 second becomes
            // day -1 at 86399, 23:59:59 the day before the epoch.
            if (rem < 0) { rem += 86400; days -= 1; }
            var (y, m, d) = CivilFromDays(days);
            return new NoteTimestamp(y, m, d, (int)(rem / 3600), (int)((rem / 60) % 60), (int)(rem % 60), microsecond, null, HasTime: true);
        }

        /// The inverse of `DaysFromCivil`.
        public static (int year, int month, int day) CivilFromDays(long days)
        {
            // Shifts the count so day 0 is 0000-03-01 and each year runs March to February,
            // putting a leap day last in its year; 719468 is the gap to 1970-01-01. Days 0 gives
            // 1970-01-01.
            var z = days + 719468;
            // Floor division for negative days, since C# truncates toward zero; an era is 400
            // years, 146097 days.
            var era = (z >= 0 ? z : z - 146096) / 146097;
            var doe = z - era * 146097;
            var yoe = (doe - doe / 1460 + doe / 36524 - doe / 146096) / 365;
            var y = yoe + era * 400;
            var doy = doe - (365 * yoe + yoe / 4 - yoe / 100);
            var mp = (5 * doy + 2) / 153;
            var d = doy - (153 * mp + 2) / 5 + 1;
            // mp counts months from March, so 10 and 11 are January and February, which belong to
            // the next calendar year (hence the +1 below).
            var m = mp + (mp < 10 ? 3 : -9);
            return ((int)(y + (m <= 2 ? 1 : 0)), (int)m, (int)d);
        }

        public static long DaysFromCivil(int year, int month, int day)
        {
            // January and February count as the end of the previous year, matching CivilFromDays.
            long y = year - (month <= 2 ? 1 : 0);
            var era = (y >= 0 ? y : y - 399) / 400;
            var yoe = y - era * 400;
            long doy = (153 * (month + (month > 2 ? -3 : 9)) + 2) / 5 + day - 1;
            var doe = yoe * 365 + yoe / 4 - yoe / 100 + doy;
            return era * 146097 + doe - 719468;
        }

        /// The instant this reading names.
        ///
        /// A reading held in its own zone is unambiguous. A bare one is the zone's
        /// wall clock as of that moment: the offset is re-read, once at the presumed
        /// instant and once more at the adjusted one, so a reading landing just either
        /// side of a daylight-saving switch resolves onto the correct side.
        public Instant ToInstant(TimeZoneInfo zone)
        {
            // Read as though the fields were UTC; the real offset is subtracted below.
            var naive = DaysFromCivil(Year, Month, Day) * 86400L + Hour * 3600L + Minute * 60L + Second;
            // "12:00+02:00" gives naive minus 7200, that is 10:00 UTC.
            if (UtcOffsetSeconds is { } own) { return new Instant(naive - own, Microsecond); }
            var first = OffsetSeconds(zone, naive);
            // The first offset was read at the wrong instant, the wall clock taken as UTC;
            // re-reading at the corrected instant picks the offset actually in force there.
            var second = OffsetSeconds(zone, naive - first);
            return new Instant(naive - second, Microsecond);
        }

        /// The same instant, re-read in another zone.
        public NoteTimestamp AsTimeZone(TimeZoneInfo zone) => Local(ToInstant(zone), zone);

        /// The zone's offset at a UTC instant, in whole seconds.
        public static int OffsetSeconds(TimeZoneInfo zone, long unixSeconds) =>
            (int)zone.GetUtcOffset(DateTimeOffset.FromUnixTimeSeconds(unixSeconds)).TotalSeconds;
    }
}
