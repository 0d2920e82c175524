namespace AlviVik.Core.Library;

/// <summary>Where a note came from, as the library's row icon and tooltip tell it.</summary>
public enum NoteOrigin
{
    /// <summary>
    /// Values are implicit, so inserting a member renumbers every one after it.
    /// </summary>
    Notch,
    Call,
    Screen,
    VoiceMemo,
    Inbox,
    Email,
}
