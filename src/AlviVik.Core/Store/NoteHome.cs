using System;
using System.Text.Json;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;
using System.Text;
using AlviVik.Core.Text;
using static AlviVik.Core.Text.SwiftText;
using static AlviVik.Core.Text.PythonText;

namespace AlviVik.Core.Store
{
    /// Where a note's own files live.
    public sealed record NoteHome(NoteHome.LayoutKind Layout, string Id, string Root)
    {
        string NotesDir => Path.Combine(Root, "notes");
        string RawDir => Path.Combine(Root, "raw");
        string MediaDir => Path.Combine(Root, "media");

        /// The note's directory under the nested layout; `null` in a legacy store.
        public string Directory => Layout == LayoutKind.Nested ? Path.Combine(NotesDir, Id) : null;
        /// <summary>
        /// Nested: notes/&lt;id&gt;/&lt;id&gt;.md with the transcript and media beside it. Legacy:
        /// notes/&lt;id&gt;.md, with raw/&lt;id&gt;.txt and media/&lt;id&gt;.&lt;ext&gt;.
        /// </summary>
        public string NotePath => Layout == LayoutKind.Nested ? Path.Combine(NotesDir, Id, Id + ".md") : Path.Combine(NotesDir, Id + ".md");
        public string TranscriptPath => Layout == LayoutKind.Nested ? Path.Combine(NotesDir, Id, Id + ".txt") : Path.Combine(RawDir, Id + ".txt");
        public string MediaPath(string ext) => Layout == LayoutKind.Nested
            ? Path.Combine(NotesDir, Id, Id + '.' + ext)
            : Path.Combine(MediaDir, Id + '.' + ext);

        /// The note file's path as the corpus records it — forward-slashed and
        /// relative to the brain root.
        public string NoteRelative => Layout == LayoutKind.Nested ? $"notes/{Id}/{Id}.md" : $"notes/{Id}.md";
        public string TranscriptRelative => Layout == LayoutKind.Nested ? $"notes/{Id}/{Id}.txt" : $"raw/{Id}.txt";
        public string MediaRelative(string ext) => Layout == LayoutKind.Nested ? $"notes/{Id}/{Id}.{ext}" : $"media/{Id}.{ext}";

        /// The directory a transcript job is not allowed to escape.
        public string TranscriptBoundary => Directory ?? RawDir;

        /// The directory a media cleanup is not allowed to escape.
        public string MediaBoundary => Directory ?? MediaDir;

        /// Derive the home from where the note file already is.
        public static NoteHome Of(string notePath, string id, string root)
        {
            // Paths are compared after resolving, using the platform's case rule. Only a note
            // sitting directly in notes/ counts as legacy.
            var directory = Path.GetDirectoryName(Path.GetFullPath(notePath));
            if (PathRules.Equal(Store.Resolve(directory), Store.Resolve(Path.Combine(root, "notes"))))
                return new NoteHome(LayoutKind.Legacy, id, root);
            // Under the nested layout the id is taken from the directory name, and the id argument
            // is not used.
            return new NoteHome(LayoutKind.Nested, Path.GetFileName(directory), root);
        }

        /// Resolve a note id against the filesystem: the legacy home when its
        /// note file exists, otherwise the nested one.
        public static NoteHome Resolve(string id, string root)
        {
            var legacy = new NoteHome(LayoutKind.Legacy, id, root);
            // Legacy wins when both homes exist. An id with no file on disk resolves to the nested
            // home.
            return File.Exists(legacy.NotePath) ? legacy : new NoteHome(LayoutKind.Nested, id, root);
        }

        public enum LayoutKind { Nested, Legacy }
    }

    public static class PathRules
    {
        /// <summary>
        /// Paths are case-insensitive on Windows only.
        /// </summary>
        public static StringComparison Comparison => OperatingSystem.IsWindows()
            ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

        public static bool Equal(string a, string b) => string.Equals(a, b, Comparison);

        public static bool StartsWith(string path, string prefix) => path.StartsWith(prefix, Comparison);
    }

    public static class NoteId
    {
        public const int SlugMax = 60;

        private static readonly HashSet<int> Forbidden = new HashSet<int> { '/', '\\', ':', '*', '?', '"', '<', '>', '|' };

        /// Make a note id's name from its title.
        ///
        /// The name is a path component, so it is bounded, lowercased and stripped
        /// of path characters, control characters and surrounding dashes and dots.
        public static string Slugify(string text)
        {
            // FormKD splits compatibility forms, for example "ﬁ" becomes "fi". Working on runes
            // keeps surrogate pairs whole.
            var scalars = text.Normalize(NormalizationForm.FormKD).EnumerateRunes().Select(r => r.Value).ToArray();
            // Path characters and control characters 0–31 become spaces, so they merge into dashes
            // below.
            for (var i = 0; i < scalars.Length; i++) { if (Forbidden.Contains(scalars[i]) || scalars[i] <= 31) { scalars[i] = ' '; } }
            var start = 0; var end = scalars.Length;
            while (start < end && IsSpace(scalars[start])) { start++; }
            while (end > start && IsSpace(scalars[end - 1])) { end--; }
            var kept = new List<int>(end - start);
            var gap = false;
            for (var i = start; i < end; i++)
            {
                // Each whitespace run becomes one dash, so "Team  sync: Q3" ends as
                // "team-sync-q3".
                if (IsSpace(scalars[i])) { if (!gap) { kept.Add('-'); } gap = true; }
                else { kept.Add(scalars[i]); gap = false; }
            }
            var head = 0; var tail = kept.Count;
            while (head < tail && (kept[head] == '-' || kept[head] == '.')) { head++; }
            while (tail > head && (kept[tail - 1] == '-' || kept[tail - 1] == '.')) { tail--; }
            // Cut to the budget, then strip again: cutting can expose a trailing '-'.
            // Cut on scalar boundaries — an id holds whole characters.
            var cut = Math.Min(tail, head + SlugMax);
            while (cut > head && (kept[cut - 1] == '-' || kept[cut - 1] == '.')) { cut--; }
            var sb = new StringBuilder();
            // The cap of SlugMax counts scalars, not UTF-16 units.
            for (var i = head; i < cut; i++) { sb.Append(char.ConvertFromUtf32(kept[i])); }
            return SwiftText.Lowercased(sb.ToString());
        }

        /// Make a note id. The timestamp is the note's own content time.
        public static string MakeId(NoteTimestamp recordedAt, string title, TimeZoneInfo zone)
        {
            // A null timestamp gives the prefix "undated". Otherwise the prefix is YYYY-MM-DD-HHMM
            // in the given zone.
            var local = recordedAt?.AsTimeZone(zone);
            var prefix = local != null
                ? string.Create(CultureInfo.InvariantCulture, $"{local.Year:D4}-{local.Month:D2}-{local.Day:D2}-{local.Hour:D2}{local.Minute:D2}")
                : "undated";
            var slug = Slugify(title);
            // A title that slugs to nothing leaves the id as the prefix alone, with no trailing
            // dash.
            return slug.Length > 0 ? prefix + '-' + slug : prefix;
        }
    }
}
