using AlviVik.Core.Dictation;
using AlviVik.Ui.ViewModels;

namespace AlviVik.Platform.Dictation;

/// <summary>The keyboard as dictation needs it: the double tap that starts or ends a phrase, the
/// Escape that cancels it, and whether a phrase is running (Escape is only taken while it is).</summary>
public interface IDictationKeys
{
    /// <summary>
    /// Raised for the double tap that starts or ends a phrase.
    /// </summary>
    event Action? DoubleTapped;

    /// <summary>
    /// Raised for Escape, which cancels the phrase.
    /// </summary>
    event Action? Escaped;

    bool Dictating { get; set; }

    bool Running { get; }

    void Start();

    void Stop();
}

/// <summary>Puts the finished words where the caret is.</summary>
public interface ITextInserter
{
    /// <summary>
    /// Returns ClipboardBusy when another program holds the clipboard, and Empty when there is
    /// nothing to insert.
    /// </summary>
    Task<InsertResult> InsertAsync(string text);
}

/// <summary>What became of an insert: nothing to insert, inserted, or the clipboard was held by
/// another program so nothing could be pasted.</summary>
public enum InsertResult { Empty, Inserted, ClipboardBusy }

/// <summary>The pill near the caret; callable from any thread.</summary>
public interface IDictationPill
{
    /// <summary>
    /// Anchor places the pill. Update only changes the state, so it follows a Show.
    /// </summary>
    void Show(PillState state, Anchor anchor);

    void Update(PillState state);

    /// <summary>
    /// Callable from any thread, like Show and Update.
    /// </summary>
    void Hide();
}

/// <summary>What dictation must know of the window it would type into: where to put the pill,
/// and whether typing there is refused (a password field, or a window running as administrator
/// that this program's keys cannot reach).</summary>
public sealed record TargetFacts(Anchor Anchor, bool PasswordField, bool Elevated);

/// <summary>Another program holds the clipboard open, so it can be neither read nor written.</summary>
public sealed class ClipboardBusyException(string message) : Exception(message);
