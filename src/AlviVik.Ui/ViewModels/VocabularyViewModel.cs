using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Avalonia.Threading;
using AlviVik.Core.Store;
using AlviVik.Core.Text;
using AlviVik.Ui.Services;

namespace AlviVik.Ui.ViewModels;

/// <summary>The vocabulary screen. It has a one-line note that says what the list does while
/// listening. It has a single add line that is also the replacement wizard: one Return teaches a
/// word, and Ctrl+Return asks for what a heard spelling is replaced with. It lists everything taught
/// so far and links to the file itself. The file stays the source of truth: each change re-reads it
/// and writes the whole file back through the shared <see cref="VocabularyEdit"/> rules.</summary>
public sealed class VocabularyViewModel : ViewModelBase
{
    /// <summary>The screen's title.</summary>
    public const string Title = "Vocabulary";

    /// <summary>The header note: what the list does while listening.</summary>
    public const string Info = "Words are boosted while AlviVik transcribes; replacements fix the spellings it keeps getting wrong, in the live transcript and the saved note. Changes apply from your next recording.";

    /// <summary>The add line's placeholder for the word itself.</summary>
    public const string InputPlaceholder = "New word or replacement";

    /// <summary>The add line's placeholder while it is the wizard's second step - a replacement already
    /// keeps what it was heard as, so this is what still needs saying.</summary>
    public const string ReplacePlaceholder = "Replace with…";

    /// <summary>The hint's left half: what plain Return does on the add line.</summary>
    public const string AddWordHint = "Add word ↵";

    /// <summary>The hint's right half: the way in to the wizard's second step.</summary>
    public const string ReplaceHint = "Replace with… Ctrl+↵";

    /// <summary>The hint's left half once the line is the wizard's second step.</summary>
    public const string SaveHint = "Save ↵";

    /// <summary>The hint's right half during the wizard.</summary>
    public const string CancelHint = "Esc";

    /// <summary>What the screen says with no terms or replacements yet.</summary>
    public const string Empty = "Add names and jargon your transcripts get wrong.";

    /// <summary>The link that opens the file in the editor.</summary>
    public const string OpenInEditor = "Open vocabulary.md in your editor";

    /// <summary>What the screen says when the file exists but can't be decoded as UTF-8, so it can't be
    /// edited here without being destroyed.</summary>
    public const string Unreadable = "Couldn't read vocabulary.md, so it can't be edited here. Nothing was changed.";

    /// <summary>What the screen says when the file couldn't be written; the reason follows the colon.</summary>
    public const string CouldNotSave = "Couldn't save vocabulary.md: {0}";

    private readonly UiServices _services;
    private bool _replacing;
    private string? _problem;
    private string? _readOnly;
    private VocabularyRowItem? _highlighted;
    private DispatcherTimer? _highlightTimer;

    /// <summary>The terms and replacements, in the order the file lists them.</summary>
    public ObservableCollection<VocabularyRowItem> Rows { get; } = new();

    public VocabularyViewModel(UiServices services)
    {
        _services = services ?? throw new ArgumentNullException(nameof(services));
        AddCommand = new Command(Add);
        StartReplacingCommand = new Command(StartReplacing);
        CancelReplacingCommand = new Command(CancelReplacing);
        OpenCommand = new Command(Open);
    }

    public Command AddCommand { get; }
    public Command StartReplacingCommand { get; }
    public Command CancelReplacingCommand { get; }
    public Command OpenCommand { get; }

    /// <summary>The vocabulary file's full path.</summary>
    public string Path => System.IO.Path.Combine(_services.Library.Root, "vocabulary.md");

    /// <summary>The same path with the home directory abbreviated, so it fits the one-line label
    /// without giving the user's account name away; falls back to the full path outside home.</summary>
    public string DisplayPath
    {
        get
        {
            var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            // The empty-home check stops every path from matching an empty prefix. For example,
            // home "/home/u" and path "/home/u/Notes/vocabulary.md" show as
            // "~/Notes/vocabulary.md".
            return home.Length > 0 && Path.StartsWith(home, StringComparison.OrdinalIgnoreCase)
                ? "~" + Path[home.Length..]
                : Path;
        }
    }

    /// <summary>The term to add, or the spelling heard to fix while <see cref="IsReplacing"/>.</summary>
    private string _input = "";
    public string Input
    {
        get => _input;
        // A null becomes "". A shown problem is cleared only when the text actually changes.
        set { if (Set(ref _input, value ?? "")) { ClearProblem(); } }
    }

    /// <summary>What the heard spelling is replaced with; only shown once one is being taught.</summary>
    private string _written = "";
    public string Written
    {
        get => _written;
        set { if (Set(ref _written, value ?? "")) { ClearProblem(); } }
    }

    /// <summary>Whether the top line names what a spelling is replaced with - the wizard's second step.</summary>
    public bool IsReplacing => _replacing;

    /// <summary>Why the last change was refused or couldn't be saved.</summary>
    public string? Problem => _problem;

    /// <summary>Whether something needs saying below the add line.</summary>
    public bool HasProblem => _problem is not null;

    /// <summary>Whether the file exists but can't be changed here.</summary>
    public bool IsReadOnly => _readOnly is not null;

    /// <summary>Whether the rows and the add line are shown; the read-only screen puts a panel there
    /// instead of a list that can only ever be empty.</summary>
    public bool IsEditable => _readOnly is null;

    /// <summary>Why the file can't be changed here - the whole answer of the screen when it can't.</summary>
    public string? ReadOnlyReason => _readOnly;

    /// <summary>Nothing taught yet: what the screen shows instead of an empty list.</summary>
    public bool IsEmpty => Rows.Count == 0 && IsEditable;

    /// <summary>Whether there is anything for the list to show.</summary>
    public bool HasRows => Rows.Count > 0 && IsEditable;

    /// <summary>Re-reads the file, so an edit made in an editor shows up, and shows what it holds.</summary>
    public void Reload()
    {
        // A missing file and an unreadable one both give no text, so the list comes out empty.
        // Only the unreadable case sets a read-only reason.
        var (text, readOnly) = Read();
        _readOnly = readOnly;
        Rows.Clear();
        if (text is not null)
        {
            foreach (var row in VocabularyRow.Rows(text))
            {
                Rows.Add(new VocabularyRowItem(row, this));
            }
        }
        // This runs after the rows are rebuilt, so IsEmpty and HasRows see the new count.
        RaiseAll();
    }

    /// <summary>Asks the view to move focus to the wizard's replacement line.</summary>
    public event Action? FocusWrittenRequested;

    /// <summary>Enter on the visible line. From the first step it adds the word straight away, so one
    /// Return teaches a name. From the second it saves the replacement once that names what to write,
    /// and otherwise moves focus to that line.</summary>
    public void Submit()
    {
        if (!_replacing)
        {
            Add();
            return;
        }
        // A blank or whitespace-only replacement is not saved. Return moves focus to that line
        // instead.
        if (_written.Trim().Length == 0)
        {
            FocusWrittenRequested?.Invoke();
            return;
        }
        Add();
    }

    private void StartReplacing()
    {
        // The wizard needs a heard spelling to start from, and a second Ctrl+Return while already
        // replacing does nothing.
        if (Input.Trim().Length == 0 || _replacing)
        {
            return;
        }
        _replacing = true;
        RaiseAll();
        FocusWrittenRequested?.Invoke();
    }

    private void CancelReplacing()
    {
        if (!_replacing)
        {
            return;
        }
        _replacing = false;
        // Setting the field skips Written's setter, so the problem it would clear is cleared
        // explicitly on the next line.
        _written = "";
        ClearProblem();
        RaiseAll();
    }

    private void Add()
    {
        if (!IsEditable)
        {
            return;
        }
        var heard = _replacing ? Input : null;
        var written = _replacing ? Written : Input;
        // Only a blank word is dropped silently. A replacement goes on to the shared rules even
        // with blank parts, so the user is told what is wrong.
        if (written.Trim().Length == 0 && heard is null)
        {
            return;
        }
        var refusal = VocabularyEdit.Problem(heard, written);
        if (refusal is not null)
        {
            // Refusals from the shared rules may name the ⌘↩ shortcut. Here the same action is
            // Ctrl+Enter.
            Say(refusal.Replace("⌘↩", "Ctrl+Enter", StringComparison.Ordinal));
            return;
        }
        // On a refused read or a failed write the typed text and the wizard state are kept, so
        // nothing the user entered is lost.
        if (!Edit(text => heard is not null
            ? VocabularyEdit.AddingReplacement(heard, written, text)
            : VocabularyEdit.AddingWord(written, text)))
        {
            return;
        }
        // Edit has already reloaded, so this finds the fresh row item. The match ignores case and
        // surrounding spaces. If no row matches, nothing is highlighted.
        var added = heard is null
            ? Rows.FirstOrDefault(row => !row.IsAlias && Same(row.Term, written))
            : Rows.FirstOrDefault(row => row.IsAlias && Same(row.Heard!, heard));
        // The fields are reset directly and announced together by RaiseAll.
        _input = "";
        _written = "";
        _replacing = false;
        RaiseAll();
        if (added is not null)
        {
            Highlight(added);
        }
    }

    internal void Remove(VocabularyRowItem row)
    {
        if (!IsEditable)
        {
            return;
        }
        if (row.IsAlias)
        {
            Edit(text => VocabularyEdit.RemovingAlias(row.Heard!, row.Term, text));
            return;
        }
        // Removing a term also takes its replacements, so a term that owns any needs a second
        // click. The first click asks; the next, while IsConfirming is set, removes.
        var aliases = Rows.Count(item => item.IsAlias && Same(item.Term, row.Term));
        if (aliases > 0 && !row.IsConfirming)
        {
            // Only one row asks at a time.
            foreach (var item in Rows)
            {
                item.IsConfirming = false;
            }
            // Built with the invariant culture. Two replacements read "Remove X and 2
            // replacements?".
            row.ConfirmText = string.Create(CultureInfo.InvariantCulture, $"Remove {row.Term} and {aliases} {(aliases == 1 ? "replacement" : "replacements")}?");
            row.IsConfirming = true;
            return;
        }
        Edit(text => VocabularyEdit.RemovingTerm(row.Term, text));
    }

    private void Open()
    {
        try
        {
            // The editor is given a file to open, seeded with the template when none exists yet. A
            // failure to create it is reported like any other failed save.
            if (!File.Exists(Path))
            {
                Write(Vocabulary.Template);
            }
            _services.Shell.Open(Path);
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            Say(string.Format(CultureInfo.CurrentCulture, CouldNotSave, e.Message));
        }
    }

    /// <summary>Reads the file, applies a change to it, writes the result and refreshes the list. A
    /// file that can't be decoded as UTF-8 is left exactly as it is.</summary>
    /// <returns>Whether the change was written.</returns>
    private bool Edit(Func<string, string> change)
    {
        var (text, unreadable) = Read();
        if (unreadable is not null)
        {
            _readOnly = unreadable;
            RaiseAll();
            return false;
        }
        // A missing file is treated as the template.
        var current = text ?? Vocabulary.Template;
        var result = change(current);
        // When the file was missing it is written even if the change left the text as it was, so
        // the file exists afterwards. An existing file that is unchanged is not rewritten.
        if (!string.Equals(current, result, StringComparison.Ordinal) || text is null)
        {
            try
            {
                Write(result);
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
                Say(string.Format(CultureInfo.CurrentCulture, CouldNotSave, e.Message));
                return false;
            }
        }
        // The list is rebuilt from the file on disk, not from the change in memory.
        Reload();
        return true;
    }

    private (string? Text, string? Unreadable) Read()
    {
        try
        {
            // A missing file is not an error: it reads as no text and stays editable.
            if (!File.Exists(Path))
            {
                return (null, null);
            }
            var text = StrictUtf8.Decode(File.ReadAllBytes(Path));
            // Bytes that aren't valid UTF-8, or an I/O or permission failure, make the screen
            // read-only, so the file is never overwritten with a lossy decode.
            return text is null ? (null, Unreadable) : (text, null);
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            return (null, Unreadable);
        }
    }

    private void Write(string text)
    {
        // The library root may not exist yet.
        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path)!);
        AtomicFile.Write(Path, StrictUtf8.Bytes(text));
    }

    /// <summary>Marks the row a correction landed on and scrolls it into view; only one row is
    /// emphasised at a time.</summary>
    private void Highlight(VocabularyRowItem row)
    {
        if (_highlighted is not null)
        {
            _highlighted.IsHighlighted = false;
        }
        _highlighted = row;
        row.IsHighlighted = true;
        HighlightRequested?.Invoke(row);
        // The previous timer is stopped so its tick can't fire against the newly highlighted row.
        _highlightTimer?.Stop();
        // The emphasis fades after 1.2 seconds.
        _highlightTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1.2) };
        _highlightTimer.Tick += (_, _) =>
        {
            _highlightTimer?.Stop();
            row.IsHighlighted = false;
        };
        _highlightTimer.Start();
    }

    /// <summary>Asks the view to scroll a freshly added row into view.</summary>
    public event Action<VocabularyRowItem>? HighlightRequested;

    /// <summary>
    /// Case and surrounding whitespace are ignored, so " Hello " matches "hello".
    /// </summary>
    private static bool Same(string a, string b) =>
        SwiftText.Lowercased(a.Trim()) == SwiftText.Lowercased(b.Trim());

    private void Say(string problem)
    {
        _problem = problem;
        Raise(nameof(Problem));
        Raise(nameof(HasProblem));
    }

    private void ClearProblem()
    {
        if (_problem is null)
        {
            return;
        }
        _problem = null;
        Raise(nameof(Problem));
        Raise(nameof(HasProblem));
    }
}

/// <summary>One term or replacement in the list, with the owner's request to forget it.</summary>
public sealed class VocabularyRowItem : ViewModelBase
{
    private readonly VocabularyViewModel _owner;
    private bool _confirming;
    private bool _highlighted;
    private string _confirmText = "";

    public VocabularyRowItem(VocabularyRow row, VocabularyViewModel owner)
    {
        ArgumentNullException.ThrowIfNull(row);
        _owner = owner;
        Term = row.Term;
        Heard = row.Heard;
        // The row asks its owner to remove it, so every file change goes through the owner's Edit.
        RemoveCommand = new Command(() => _owner.Remove(this));
        CancelCommand = new Command(() => IsConfirming = false);
    }

    /// <summary>The word being taught.</summary>
    public string Term { get; }

    /// <summary>The misheard spelling a replacement fixes, or null for a word.</summary>
    public string? Heard { get; }

    public bool IsAlias => Heard is not null;
    public bool IsWord => Heard is null;

    /// <summary>The hover tooltip: the rule a replacement holds, or the word a row holds.</summary>
    public string RemoveTip => IsAlias ? $"Stop replacing {Heard} with {Term}" : $"Remove {Term}";

    public string AccessibleName => IsAlias ? $"{Heard}, replaced with {Term}" : Term;

    public Command RemoveCommand { get; }
    public Command CancelCommand { get; }

    public bool IsConfirming
    {
        get => _confirming;
        // IsNotConfirming is derived from this value, so it is raised too.
        set { if (Set(ref _confirming, value)) Raise(nameof(IsNotConfirming)); }
    }

    public bool IsNotConfirming => !_confirming;

    /// <summary>What to ask before a term is removed together with the replacements it owns.</summary>
    public string ConfirmText
    {
        get => _confirmText;
        set => Set(ref _confirmText, value);
    }

    /// <summary>Whether this row is the one a correction was just written to.</summary>
    public bool IsHighlighted
    {
        get => _highlighted;
        set => Set(ref _highlighted, value);
    }
}
