/*
 * Keeps the Library tab's notes, search text and the one opened note, and turns the notes into day
 * sections of pre-formatted rows. ReloadAsync fetches the notes through the library service on a
 * background task, then Rebuild filters them by title, groups them by local capture day and
 * refills Sections. A change of Query also runs Rebuild, which raises the placeholder and
 * empty-state flags. Open swaps the list for a NoteViewModel whose back callback closes it and
 * whose speaker callback reloads the list underneath.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using AlviVik.Core.Library;
using AlviVik.Core.Text;
using AlviVik.Ui.Services;

namespace AlviVik.Ui.ViewModels
{
    /// <summary>One note, pre-formatted for its card.</summary>
    public sealed class NoteRow
    {
        public NoteRow(NoteItem note, string meta)
        {
            Note = note;
            Meta = meta;
        }

        public NoteItem Note { get; }

        public string Title => Note.Title;

        public string Preview => Note.Preview;

        public bool HasPreview => Note.Preview.Length > 0;

        public bool HasVideo => Note.HasVideo;

        /// <summary>"13:42 · 4 min · 2 people", in that order.</summary>
        public string Meta { get; }
    }

    /// <summary>One day of notes.</summary>
    public sealed class NoteSection
    {
        public NoteSection(string title, IReadOnlyList<NoteRow> rows)
        {
            Title = title;
            Rows = rows;
        }

        public string Title { get; }

        public string Count => Rows.Count.ToString(CultureInfo.CurrentCulture);

        public IReadOnlyList<NoteRow> Rows { get; }
    }

    /// <summary>Library tab: search and the list, or one selected note.</summary>
    public sealed class LibraryViewModel : ViewModelBase
    {
        /// <summary>The list's empty heading.</summary>
        public const string Empty = "No notes yet";

        /// <summary>The list's empty detail.</summary>
        public const string EmptyDetail =
            "Your recordings show up here once they're saved.";

        /// <summary>The list's no-match heading.</summary>
        public const string NoMatches = "No notes match your search.";

        private readonly UiServices _services;

        private IReadOnlyList<NoteItem> _notes = Array.Empty<NoteItem>();
        private string _query = "";
        private NoteViewModel? _open;

        public LibraryViewModel(UiServices services)
        {
            _services = services ?? throw new ArgumentNullException(nameof(services));
            OpenCommand = new Command(
                p =>
                {
                    if (p is NoteRow row)
                    {
                        Open(row.Note);
                    }
                });
        }

        public ObservableCollection<NoteSection> Sections { get; } =
            new ObservableCollection<NoteSection>();

        public Command OpenCommand { get; }

        public string Query
        {
            get => _query;
            // A null query is stored as empty, and Rebuild runs only when Set returns true, so
            // repeating the same text does not refill Sections.
            set { if (Set(ref _query, value ?? "")) Rebuild(); }
        }

        /// <summary>No notes gives "Search notes", one gives
        /// "Search 1 note".</summary>
        public string SearchPlaceholder => _notes.Count switch
        {
            0 => "Search notes",
            1 => "Search 1 note",
            var count => "Search " + count.ToString(CultureInfo.CurrentCulture) + " notes",
        };

        public bool IsEmpty => _notes.Count == 0;

        /// <summary>
        /// True only when notes exist but the current query left no sections, which separates the
        /// no-match state from the no-notes state.
        /// </summary>
        public bool HasNoMatches => _notes.Count > 0 && Sections.Count == 0;

        public NoteViewModel? OpenNote
        {
            get => _open;
            private set { if (Set(ref _open, value)) Raise(nameof(IsListVisible)); }
        }

        public bool IsListVisible => _open is null;

        public async Task ReloadAsync()
        {
            // Load runs on the thread pool; Rebuild runs after the await, so Sections and the
            // flags are refilled from the fresh list using the current query.
            _notes = await Task.Run(_services.Library.Load);
            Rebuild();
        }

        /// <summary>Reloads, then opens the note with the id.</summary>
        public async Task OpenByIdAsync(string id)
        {
            await ReloadAsync();
            // The id is matched with ordinal string equality; if no note has it, nothing opens and
            // the list stays visible.
            var note = _notes.FirstOrDefault(n => n.Id == id);
            if (note is not null)
            {
                Open(note);
            }
        }

        public void Open(NoteItem note)
        {
            // Reloading when speakers change keeps the row meta's people count current; Rebuild
            // never touches _open, so the opened note stays in place.
            OpenNote = new NoteViewModel(
                note,
                _services,
                back: Close,
                speakersChanged: () => { _ = ReloadAsync(); });
        }

        public void Close()
        {
            OpenNote = null;
        }

        private void Rebuild()
        {
            string query = _query.Trim().Lowercased();
            // An empty or whitespace-only query shows every note; otherwise both sides go through
            // Lowercased and the title must contain the query ordinally.
            IReadOnlyList<NoteItem> visible = query.Length == 0
                ? _notes
                : _notes
                    .Where(n => n.Title.Lowercased().Contains(query, StringComparison.Ordinal))
                    .ToList();
            DateTimeOffset now = _services.Clock.GetLocalNow();
            TimeZoneInfo zone = _services.Clock.LocalTimeZone;

            Sections.Clear();
            // GroupBy keeps the order in which each day first appears, so section and row order
            // follow the order Load returned. Capture times are converted to the local zone before
            // taking the date: 23:30 UTC in a UTC+2 zone is 01:30 the next day and lands in that
            // day's section. Notes without a capture time share the null key.
            foreach (var group in visible
                .GroupBy(n => n.Captured is { } when
                    ? (DateTime?)TimeZoneInfo.ConvertTime(when, zone).Date
                    : null))
            {
                Sections.Add(new NoteSection(
                    DayTitle(group.Key, now.Date),
                    group.Select(n => new NoteRow(n, Meta(n, zone))).ToList()));
            }
            // These three depend on _notes or Sections, both of which may have just changed.
            Raise(nameof(SearchPlaceholder));
            Raise(nameof(IsEmpty));
            Raise(nameof(HasNoMatches));
        }

        /// <summary>"Today", "Yesterday", the date, or in another year the
        /// date with the year.</summary>
        internal static string DayTitle(DateTime? day, DateTime today)
        {
            // The null key from undated notes gets its own section title.
            if (day is not DateTime d)
            {
                return "Undated";
            }
            if (d == today)
            {
                return "Today";
            }
            if (d == today.AddDays(-1))
            {
                return "Yesterday";
            }
            CultureInfo culture = CultureInfo.CurrentCulture;
            // With today 5 March, 4 March gives Yesterday, while 3 March of the same year gives
            // the weekday, day and month in the current culture; a day from any other year also
            // gets the year.
            return d.Year == today.Year
                ? d.ToString("dddd d MMMM", culture)
                : d.ToString("dddd d MMMM yyyy", culture);
        }

        /// <summary>"13:42 · 4 min · 2 people": time, length, who else was
        /// there, local.</summary>
        internal static string Meta(NoteItem note, TimeZoneInfo zone)
        {
            // Each part is added only when present, so the separator never appears doubled or at
            // the ends, and a note with none of them gets an empty string.
            var parts = new List<string>();
            if (note.Captured is { } when)
            {
                parts.Add(TimeZoneInfo.ConvertTime(when, zone)
                    .ToString("t", CultureInfo.CurrentCulture));
            }
            // A null duration result is left out.
            if (LibraryDates.FormatDuration(note.DurationSeconds) is { } duration)
            {
                parts.Add(duration);
            }
            // The speaker text is added only when it is non-empty.
            if (TranscriptBlock.SpeakerCount(note.Speakers) is { Length: > 0 } speakers)
            {
                parts.Add(speakers);
            }
            return string.Join(" · ", parts);
        }
    }
}
