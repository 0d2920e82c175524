/*
 * Tests the vocabulary page model and the helpers beneath it. The cases cover adding words and
 * heard spellings, removing them, refusing bad input, leaving a file that is not UTF-8 untouched,
 * and applying replacements to live transcript words. Each model test has its own TempDir, so the
 * vocabulary file starts out absent.
 */
using Avalonia.Headless.XUnit;
using AlviVik.Core.Store;
using AlviVik.Core.Transcript;
using AlviVik.Ui.ViewModels;

namespace AlviVik.Tests.Ui;

public class VocabularyTests
{
    [AvaloniaFact]
    public void Words_and_replacements_are_written_and_a_term_with_replacements_asks_before_it_goes()
    {
        using var dir = new TempDir();
        var vocabulary = new VocabularyViewModel(UiTestApp.Services(dir));
        vocabulary.Reload();

        vocabulary.Input = "Kubernetes";
        vocabulary.Submit();
        // The only row is the new word, and it is highlighted.
        Assert.True(Assert.Single(vocabulary.Rows).IsHighlighted);
        vocabulary.Input = "cooper netties";
        // Input now holds the heard spelling, and Written holds the word it is replaced with;
        // Submit saves them as one term with one alias.
        vocabulary.StartReplacingCommand.Execute(null);
        vocabulary.Written = "Kubernetes";
        vocabulary.Submit();
        var term = Assert.Single(Vocabulary.Parse(File.ReadAllText(vocabulary.Path)));
        Assert.Equal(("Kubernetes", "cooper netties"), (term.Text, Assert.Single(term.Aliases)));

        var row = vocabulary.Rows.Single(r => r.IsWord);
        row.RemoveCommand.Execute(null);
        // A term that has a replacement only asks on the first Remove, so the file still holds the
        // term until the second Remove.
        Assert.True(row.IsConfirming);
        Assert.Equal("Remove Kubernetes and 1 replacement?", row.ConfirmText);
        Assert.Single(Vocabulary.Parse(File.ReadAllText(vocabulary.Path)));
        row.RemoveCommand.Execute(null);
        Assert.Empty(Vocabulary.Parse(File.ReadAllText(vocabulary.Path)));
    }

    [AvaloniaFact]
    public void A_word_with_a_colon_is_refused_and_a_file_that_is_not_utf8_is_left_alone()
    {
        using var dir = new TempDir();
        var vocabulary = new VocabularyViewModel(UiTestApp.Services(dir));
        vocabulary.Reload();
        vocabulary.Input = "a:b";
        vocabulary.Submit();
        Assert.Equal("A word can't contain “:”.", vocabulary.Problem);
        // Refused input writes nothing, so the file is not even created.
        Assert.False(File.Exists(vocabulary.Path));

        Directory.CreateDirectory(dir["store"]);
        // The last byte, 0xFF, never occurs in UTF-8, so the file cannot be read as text.
        File.WriteAllBytes(vocabulary.Path, [0x2D, 0x20, 0xFF]);
        vocabulary.Reload();
        Assert.True(vocabulary.IsReadOnly);
        Assert.Equal(VocabularyViewModel.Unreadable, vocabulary.ReadOnlyReason);
        vocabulary.Input = "Anja";
        vocabulary.Submit();
        // While the page is read-only, Submit leaves the file unchanged byte for byte.
        Assert.Equal([0x2D, 0x20, 0xFF], File.ReadAllBytes(vocabulary.Path));
    }

    [Fact]
    public void Problems_name_what_is_wrong_with_a_word_or_a_heard_spelling()
    {
        Assert.Equal("Enter a word.", VocabularyEdit.Problem(null, "  "));
        Assert.Equal("Enter the spelling you heard.", VocabularyEdit.Problem(" ", "Anja"));
        // A comma or colon is refused in a heard spelling, while a plain space is allowed.
        Assert.Equal("A spelling can't contain “,” or “:”.", VocabularyEdit.Problem("an, ya", "Anja"));
        Assert.Null(VocabularyEdit.Problem("an ya", "Anja"));
    }

    [Fact]
    public void Replacements_apply_on_each_live_channel_keeping_punctuation_and_times()
    {
        var terms = Vocabulary.Parse(VocabularyEdit.AddingReplacement("cooper netties", "Kubernetes", Vocabulary.Template));
        var aliases = VocabularyAliases.AliasReplacements(terms);

        // The mic words "Cooper" (1–2) and "netties," (2–3) match the alias regardless of case and
        // merge into "Kubernetes," spanning 1–3, keeping the comma. The lone "cooper" on the
        // system channel is only half the alias, so it stays unchanged.
        var (mic, system) = VocabularyAliases.ApplyToLive(aliases,
            [new("We", 0, 1), new("Cooper", 1, 2), new("netties,", 2, 3), new("today", 3, 4)],
            [new("cooper", 0, 1)]);

        Assert.Equal([new("We", 0, 1), new("Kubernetes,", 1, 3), new("today", 3, 4)], mic);
        Assert.Equal([new Segment("cooper", 0, 1)], system);
    }
}
