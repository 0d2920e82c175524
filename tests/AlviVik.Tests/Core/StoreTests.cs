/*
 * Checks the note store: writing a recorded note through NoteWriter and reading it back,
 * tolerating a hand-edited header, the first layout files, and listing notes that don't parse.
 * Each test works in its own TempDir and reads back through a new Store.
 */
using AlviVik.Core.Library;
using AlviVik.Core.Store;

namespace AlviVik.Tests.Core;

public class StoreTests
{
    [Fact]
    public void A_recorded_note_reads_back_with_its_title_times_and_transcript()
    {
        using var dir = new TempDir();
        var inbox = Directory.CreateDirectory(dir["memory/inbox"]).FullName;
        var audio = Path.Combine(inbox, "rec.m4a");
        File.WriteAllBytes(audio, new byte[64]);
        var transcript = "[0:01] [speaker 1] Hello world.\n\n[0:04] [speaker 2] Good morning.";
        // The note's title and Captured value both derive from this start, as the UTC zone passed
        // below renders it.
        var started = new DateTimeOffset(2026, 3, 4, 9, 30, 0, TimeSpan.Zero).ToUnixTimeSeconds();

        var result = NoteWriter.Write(dir["memory"], audio, Path.Combine(inbox, "rec.json"), transcript, started, 12.5,
            "uuid-1", "nemo", hasSystemChannel: true, TimeZoneInfo.Utc, waveformProvider: _ => Waveform.Encode([10, 100, 40]));

        Assert.True(result.Succeeded, result.Error);
        var (notes, unreadable) = new Store(dir["memory"]).AllNotesWithPaths();
        Assert.Empty(unreadable);
        var (path, note) = Assert.Single(notes);
        Assert.Equal(result.NotePath, path);
        Assert.Equal("Recording 2026-03-04 09:30", note.Title);
        Assert.Equal("2026-03-04T09:30:00+00:00", note.Captured.IsoFormat());
        Assert.Equal(12.5, note.DurationSec);
        // hasSystemChannel: true gives the system channel after the mic channel.
        Assert.Equal(["mic", "system"], note.Channels);
        // The waveform passes through Waveform.Encode on writing and decodes back to the same
        // levels.
        Assert.Equal([10, 100, 40], Waveform.Decode(note.Waveform));
        Assert.Equal(transcript, File.ReadAllText(Path.Combine(dir["memory"], note.Transcript)));
        Assert.Single(LibraryNotes.List(new Store(dir["memory"])).Item1);
    }

    [Fact]
    public void A_header_edited_by_hand_with_a_clock_time_in_a_list_and_an_apostrophe_in_a_key_still_reads()
    {
        using var dir = new TempDir();
        var inbox = Directory.CreateDirectory(dir["memory/inbox"]).FullName;
        var audio = Path.Combine(inbox, "rec.m4a");
        File.WriteAllBytes(audio, new byte[64]);
        // The start is given here directly in Unix seconds, and no waveform is given.
        var result = NoteWriter.Write(dir["memory"], audio, Path.Combine(inbox, "rec.json"), "[0:01] Hello.", 1_772_616_600, 2,
            "uuid-2", "nemo", hasSystemChannel: false, TimeZoneInfo.Utc, waveformProvider: _ => null);
        var text = File.ReadAllText(result.NotePath!);
        // text[4..] drops the first four characters, which the new prefix stands in for, so the
        // added keys land inside the header: a list whose item holds a clock time with a colon,
        // and a key with an apostrophe.
        File.WriteAllText(result.NotePath!, "---\ntopics: [standup at 09:30, budget]\nclient's name: Anja\n" + text[4..]);

        // The read runs on another task with a ten-second wait, so a parser that loops fails the
        // test instead of hanging it.
        var read = Task.Run(() => new Store(dir["memory"]).AllNotesWithPaths());

        Assert.True(read.Wait(TimeSpan.FromSeconds(10)), "reading the note hung");
        var (_, note) = Assert.Single(read.Result.Item1);
        // The list splits at the comma only; the colon inside the time stays.
        Assert.Equal(["standup at 09:30", "budget"], note.Topics);
    }

    [Fact]
    public void EnsureLayout_writes_the_readme_and_a_vocabulary_that_parses()
    {
        using var dir = new TempDir();
        var store = new Store(dir.Path);
        store.EnsureLayout();

        Assert.Equal(StoreReadme.Text, File.ReadAllText(dir["README.md"]));
        var vocabulary = File.ReadAllText(dir["vocabulary.md"]);
        // The fresh vocabulary parses to no words, and adding one yields exactly that one.
        Assert.Empty(Vocabulary.Parse(vocabulary));
        var added = VocabularyEdit.AddingWord("Kubernetes", vocabulary);
        Assert.Equal("Kubernetes", Assert.Single(Vocabulary.Parse(added)).Text);
    }

    [Fact]
    public void A_note_that_does_not_parse_is_listed_as_unreadable()
    {
        using var dir = new TempDir();
        Directory.CreateDirectory(dir["notes/broken"]);
        File.WriteAllText(dir["notes/broken/broken.md"], "no header here");
        // These bytes are not valid UTF-8.
        File.WriteAllBytes(dir["notes/latin.md"], [0x2D, 0xE9, 0xFF]);

        var (notes, unreadable) = new Store(dir.Path).AllNotesWithPaths();

        Assert.Empty(notes);
        // Both the file with no header and the one that isn't UTF-8 are counted.
        Assert.Equal(2, unreadable.Count);
    }
}
