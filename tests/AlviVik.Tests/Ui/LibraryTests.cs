/*
 * Tests the notes library view model over notes written to a temporary store, along with the
 * transcript parsing and speaker editing behind the note view. Notes fall into day sections
 * against a fixed clock, the query filters them, and opening one hides the list until Back.
 * Speaker renames and reassignments are written back, with the names in the note file and the
 * transcript in a .txt beside it.
 */
using System.Globalization;
using Avalonia.Headless.XUnit;
using AlviVik.Core.Store;
using AlviVik.Core.Transcript;
using AlviVik.Ui.ViewModels;

namespace AlviVik.Tests.Ui;

public class LibraryTests
{
    static readonly DateTimeOffset Now = new(2026, 3, 4, 12, 0, 0, TimeSpan.Zero);

    [AvaloniaFact]
    public async Task Notes_are_listed_by_day_found_by_search_opened_and_a_renamed_speaker_is_written_to_the_note()
    {
        using var dir = new TempDir();
        var path = UiTestApp.WriteNote(dir, Now.AddHours(-2), "[0:01] [speaker 1] Hello there.\n\n[0:04] [speaker 2] Good morning.");
        UiTestApp.WriteNote(dir, Now.AddDays(-1), "[0:01] [speaker 1] Yesterday's words.");
        // The fixed clock puts the two notes on Today and Yesterday.
        var library = new LibraryViewModel(UiTestApp.Services(dir, clock: new UiTestApp.FixedClock(Now)));

        await library.ReloadAsync();
        Assert.Equal(["Today", "Yesterday"], library.Sections.Select(s => s.Title));
        Assert.Equal("Search 2 notes", library.SearchPlaceholder);

        // This query matches only the note written two hours before Now, and its preview joins
        // both lines' text without times or speakers.
        library.Query = "10:00";
        var row = Assert.Single(Assert.Single(library.Sections).Rows);
        Assert.Equal("Hello there. Good morning.", row.Preview);
        library.Query = "zebra";
        Assert.True(library.HasNoMatches);

        library.OpenCommand.Execute(row);
        var note = Assert.IsType<NoteViewModel>(library.OpenNote);
        Assert.False(library.IsListVisible);
        Assert.Equal("Transcript · 2 people", note.TranscriptHeader);

        Assert.True(note.RenameSpeaker(2, "Ana"));
        // The name lands in the note file, keyed by speaker number.
        Assert.Contains("'2': Ana", File.ReadAllText(path));
        Assert.Equal("Ana", note.Blocks[1].SpeakerName);

        // Moving block 1 to speaker 1 leaves speaker 2 with no lines, so the name Ana is dropped
        // from the note.
        Assert.True(note.ChangeSpeaker(1, new SpeakerTarget.Existing(1)));
        Assert.Contains("[0:04] [speaker 1] Good morning.", File.ReadAllText(Path.ChangeExtension(path, ".txt")));
        Assert.DoesNotContain("Ana", File.ReadAllText(path));

        note.BackCommand.Execute(null);
        Assert.True(library.IsListVisible);
    }

    [Fact]
    public void Transcript_blocks_keep_their_index_line_and_speaker_and_take_the_note_s_names()
    {
        // The third line has no speaker tag, and the second shows that a speaker label need not be
        // a number.
        var blocks = TranscriptBlock.Parse(
            "[0:01] [speaker 1] Hi.\n\n[1:02:03] [speaker guest] Hello.\n\n[0:09] Plain words.",
            new Dictionary<int, string> { [1] = "Ana" });

        Assert.Equal([0, 1, 2], blocks.Select(b => b.Index));
        Assert.Equal("Ana", blocks[0].SpeakerName);
        Assert.True(blocks[0].ShowSpeakerChip);
        Assert.Equal("[1:02:03] [speaker guest] Hello.", blocks[1].Line);
        Assert.Equal("speaker guest", blocks[1].GeneratedSpeakerLabel);
        Assert.False(blocks[2].HasSpeaker);
        Assert.Equal("", TranscriptBlock.SpeakerCount(0));
    }

    [Fact]
    public void A_line_moved_to_a_new_speaker_takes_the_next_number_and_unspoken_names_are_dropped()
    {
        var names = new Dictionary<int, string> { [1] = "Ana", [2] = "Ben" };
        // Block 1 moves to a new speaker, numbered 3 after the highest used, with its name
        // trimmed; speaker 2 then speaks no line, so Ben is dropped.
        var (transcript, speakers) = SpeakerEdit.Reassign(
            "[0:01] [speaker 1] Hi.\n\n[0:02] [speaker 2] Yes.", names, 1, new SpeakerTarget.New(" Cy "))!.Value;

        Assert.Equal("[0:01] [speaker 1] Hi.\n\n[0:02] [speaker 3] Yes.", transcript);
        Assert.Equal(new Dictionary<int, string> { [1] = "Ana", [3] = "Cy" }, speakers);
        // A block with no speaker cannot be reassigned, and renaming a speaker to blank text
        // removes the name.
        Assert.Null(SpeakerEdit.Reassign("[0:01] Hi.", names, 0, new SpeakerTarget.Existing(1)));
        Assert.Equal([2], SpeakerEdit.Rename(names, 1, "  ").Keys);
    }

    [Fact]
    public void Day_sections_read_today_yesterday_the_date_and_another_year_s_date()
    {
        var today = new DateTime(2026, 3, 4);
        Assert.Equal("Today", LibraryViewModel.DayTitle(today, today));
        Assert.Equal("Yesterday", LibraryViewModel.DayTitle(today.AddDays(-1), today));
        // Older days in the same year read as weekday, day and month in the current culture; a
        // date in another year ends in its year.
        Assert.Equal(today.AddDays(-2).ToString("dddd d MMMM", CultureInfo.CurrentCulture), LibraryViewModel.DayTitle(today.AddDays(-2), today));
        Assert.EndsWith("2025", LibraryViewModel.DayTitle(new DateTime(2025, 12, 31), today));
        Assert.Equal("Undated", LibraryViewModel.DayTitle(null, today));
    }
}
