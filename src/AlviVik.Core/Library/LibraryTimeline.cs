/*
 * Builds the display model for a note library. Row turns one LibraryNote into a LibraryRow: title,
 * relative time, duration, preview, inferred origin, scaled waveform, tag chips and a date
 * section. Sections then groups rows by that section in the order they arrive, with undated rows
 * last. SearchTerms splits a query into lowercase words, and Matches keeps a note only if every
 * word appears as a contiguous run of characters in its Haystack.
 */
using System.Globalization;
using System.Text;
using AlviVik.Core.Store;
using AlviVik.Core.Text;

namespace AlviVik.Core.Library;

public sealed record LibraryRow(
    LibraryNote Note,
    string Title,
    string When,
    string Duration,
    string Preview,
    NoteOrigin Origin,
    IReadOnlyList<float> Waveform,
    IReadOnlyList<LibraryChip> Chips,
    DateTimeOffset? Captured,
    string SectionId,
    string SectionTitle,
    bool SectionSameYear)
{
    public string Id => Note.Id;
}

public sealed record LibrarySection(string Id, string Title, IReadOnlyList<LibraryRow> Rows);

public static partial class LibraryTimeline
{
    public static string Symbol(this NoteOrigin origin) => origin switch
    {
        NoteOrigin.Notch => "mic.fill",
        NoteOrigin.Call => "phone.fill",
        NoteOrigin.Screen => "display",
        NoteOrigin.VoiceMemo => "waveform",
        NoteOrigin.Inbox => "tray.and.arrow.down.fill",
        _ => "envelope.fill"
    };

    public static string Name(this NoteOrigin origin) => origin switch
    {
        NoteOrigin.Notch => "Recorded in the notch",
        NoteOrigin.Call => "Call",
        NoteOrigin.Screen => "Screen recording",
        NoteOrigin.VoiceMemo => "Imported from Voice Memos",
        NoteOrigin.Inbox => "Filed from the inbox",
        _ => "From email"
    };

    /// <summary>
    /// Checks run in priority order, so video beats every other signal. For example, a meeting note
    /// whose source is "voice-memos" still comes out as VoiceMemo. Any source not named here,
    /// including an empty one, falls through to Notch.
    /// </summary>
    public static NoteOrigin OriginOf(LibraryNote note, int speakers)
    {
        if (note.Video != null) return NoteOrigin.Screen;
        if (note.Source == "voice-memos") return NoteOrigin.VoiceMemo;
        if (note.Type == "meeting" || speakers >= 2) return NoteOrigin.Call;
        if (note.Source == "inbox") return NoteOrigin.Inbox;
        return note.Source == "email" ? NoteOrigin.Email : NoteOrigin.Notch;
    }

    public static LibraryRow Row(LibraryNote note, DateTimeOffset now, TimeZoneInfo zone, DayOfWeek firstDayOfWeek)
    {
        // When Captured does not parse, the row goes to the "undated" section and When is left
        // empty.
        var date = LibraryDates.Parse(note.Captured);
        var (sectionId, sectionTitle, sameYear) = date.HasValue
            ? Bucket(date.Value, now, zone, firstDayOfWeek)
            : ("undated", "Undated", false);

        var preview = note.Summary.Length == 0 ? CleanPreview(note.Preview) : note.Summary;
        // Speakers are counted only from a raw preview. With a summary the count is 0, so Call
        // then depends on the note type alone.
        var speakers = note.Summary.Length == 0 ? SpeakerCount(note.Preview) : 0;

        return new LibraryRow(
            Note: note,
            Title: note.Title.Length == 0 ? note.Id : note.Title,
            When: date.HasValue ? LibraryDates.Relative(date.Value, now) : "",
            Duration: LibraryDates.FormatDuration(note.DurationSec) ?? "",
            Preview: preview,
            Origin: OriginOf(note, speakers),
            Waveform: Waveform.Decode(note.Waveform ?? "").Select(v => v / 100f).ToList(),
            Chips: Chips(note),
            Captured: date,
            SectionId: sectionId,
            SectionTitle: sectionTitle,
            SectionSameYear: sameYear);
    }

    /// <summary>
    /// Chips are taken in the order people, projects, topics. Each costs its character count plus
    /// 3. With budget 34, "Alice" (8) and "Roadmap" (10) leave 16, so a 15-character tag costing 18
    /// stops the loop.
    /// </summary>
    public static List<LibraryChip> Chips(LibraryNote note, int budget = 34)
    {
        var kept = new List<LibraryChip>();
        var used = 0;
        var combined = note.People.Select(t => new LibraryChip(LibraryChip.ChipKind.Person, t))
            .Concat(note.Projects.Select(t => new LibraryChip(LibraryChip.ChipKind.Project, t)))
            .Concat(note.Topics.Select(t => new LibraryChip(LibraryChip.ChipKind.Topic, t)));
        foreach (var chip in combined)
        {
            var cost = SwiftText.CharacterCount(chip.Text) + 3;
            // The loop stops at the first chip that does not fit, even if later, shorter chips
            // would. A duplicate is tested only after this check, and skipping it costs nothing.
            if (used + cost > budget) break;
            if (!kept.Any(c => c.Same(chip)))
            {
                kept.Add(chip);
                used += cost;
            }
        }
        return kept;
    }

    /// <summary>
    /// Sections appear in the order their first row appears, so callers must pass rows already
    /// sorted. Each title comes from the first row of its section. The undated section always goes
    /// last and is created only when it has rows.
    /// </summary>
    public static List<LibrarySection> Sections(IEnumerable<LibraryRow> rows)
    {
        var sectionOrder = new List<string>();
        var titles = new Dictionary<string, string>(StringComparer.Ordinal);
        var grouped = new Dictionary<string, List<LibraryRow>>(StringComparer.Ordinal);
        var undated = new List<LibraryRow>();

        foreach (var row in rows)
        {
            if (row.SectionId == "undated") { undated.Add(row); continue; }
            if (!grouped.TryGetValue(row.SectionId, out var bucket))
            {
                sectionOrder.Add(row.SectionId);
                titles[row.SectionId] = row.SectionTitle;
                grouped[row.SectionId] = bucket = new List<LibraryRow>();
            }
            bucket.Add(row);
        }

        var result = sectionOrder
            .Select(id => new LibrarySection(id, titles[id], grouped[id]))
            .ToList();
        if (undated.Count > 0)
            result.Add(new LibrarySection("undated", "Undated", undated));
        return result;
    }

    public static (string Id, string Title, bool SameYear) Bucket(DateTimeOffset date, DateTimeOffset now, TimeZoneInfo zone, DayOfWeek firstDayOfWeek)
    {
        DateOnly Day(DateTimeOffset d) => DateOnly.FromDateTime(TimeZoneInfo.ConvertTime(d, zone).DateTime);
        // Steps back to the configured first weekday. With Monday first and a Sunday date, (0 - 1
        // + 7) % 7 = 6, giving the Monday six days earlier.
        DateOnly WeekStart(DateOnly d) => d.AddDays(-(((int)d.DayOfWeek - (int)firstDayOfWeek + 7) % 7));

        var day = Day(date);
        var today = Day(now);
        // A capture time at or after now counts as Today even when it falls on a later calendar
        // day.
        if (date >= now || day == today) return ("today", "Today", true);
        if (day == today.AddDays(-1)) return ("yesterday", "Yesterday", true);
        if (WeekStart(day) == WeekStart(today)) return ("week", "This Week", true);
        // Older dates get a four-digit-year, two-digit-month id and a null title. SameYear says
        // whether the month is in the current year.
        return (string.Create(CultureInfo.InvariantCulture, $"{day.Year:D4}-{day.Month:D2}"), null, day.Year == today.Year);
    }

    /// <summary>
    /// Works on UTF-8 bytes. Text with no '[' byte is returned unchanged, with its spaces
    /// untouched.
    /// </summary>
    public static string CleanPreview(string text)
    {
        var utf8 = StrictUtf8.Bytes(text);
        if (Array.IndexOf(utf8, (byte)0x5B) < 0) return text;

        var output = new List<byte>(utf8.Length);
        var i = 0;
        while (i < utf8.Length)
        {
            if (utf8[i] == 0x5B)
            {
                var limit = Math.Min(utf8.Length, i + 24);
                var close = Array.IndexOf(utf8, (byte)0x5D, i + 1);
                // A bracket group is dropped only if its ']' lies within 24 bytes of the '[' and
                // IsMarker accepts the bytes between them. Otherwise the '[' is kept as ordinary
                // text.
                if (close >= 0 && close < limit && IsMarker(utf8.AsSpan(i + 1, close - i - 1)))
                {
                    i = close + 1;
                    continue;
                }
            }
            // Leading spaces and repeated spaces are dropped, and trailing spaces are trimmed
            // after the loop.
            if (utf8[i] == 0x20 && (output.Count == 0 || output[^1] == 0x20)) { i++; continue; }
            output.Add(utf8[i]);
            i++;
        }
        while (output.Count > 0 && output[^1] == 0x20) output.RemoveAt(output.Count - 1);
        return StrictUtf8.Encoding.GetString(output.ToArray());
    }

    /// <summary>
    /// Counts distinct labels. "[speaker 1] hi [speaker 2] yo [speaker 1]" gives 2. Labels are
    /// NFC-normalized, so composed and decomposed forms count once. An unclosed tag ends the scan.
    /// </summary>
    public static int SpeakerCount(string text)
    {
        if (!text.Contains("[speaker ", StringComparison.Ordinal)) return 0;
        var seen = new HashSet<string>(StringComparer.Ordinal);
        var rest = text;
        while (true)
        {
            var start = rest.IndexOf("[speaker ", StringComparison.Ordinal);
            if (start < 0) break;
            var after = rest[(start + "[speaker ".Length)..];
            var end = SwiftText.IndexOfCharacter(after, "]");
            if (end < 0) break;
            seen.Add(after[..end].Normalize(NormalizationForm.FormC));
            rest = after[end..];
        }
        return seen.Count;
    }

    public static List<string> SearchTerms(string query) =>
        SwiftText.Characters(SwiftText.Lowercased(query))
            .Aggregate(new List<StringBuilder> { new() }, (words, c) =>
            {
                // Only a single-space character splits words. Repeated spaces create empty words,
                // which the filter below removes, so "  Foo  bar" gives "foo" and "bar".
                if (c == " ") words.Add(new StringBuilder());
                else words[^1].Append(c);
                return words;
            })
            .Select(w => w.ToString())
            .Where(w => w.Length > 0)
            .ToList();

    public static bool Matches(LibraryNote note, IReadOnlyList<string> terms)
    {
        var haystack = SwiftText.Characters(note.Haystack);
        // An empty term list matches every note, and an empty term always matches. Each term is
        // found by checking every start position, comparing with SameCharacter.
        return terms.All(term =>
        {
            var needle = SwiftText.Characters(term);
            for (var start = 0; start + needle.Length <= haystack.Length; start++)
            {
                var ok = true;
                for (var k = 0; k < needle.Length && ok; k++)
                    ok = SwiftText.SameCharacter(haystack[start + k], needle[k]);
                if (ok) return true;
            }
            return false;
        });
    }
}
