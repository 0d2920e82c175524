/*
 * Classifies audio as audible, silent or unreadable, and whether an inbox commit goes ahead or is
 * refused because its part file is missing.
 */
namespace AlviVik.Core.Store;

public enum AudioContent
{
    Audio,
    Silent,
    Unreadable
}

public enum InboxCommitAction
{
    Commit,
    RefusePartFileMissing
}
