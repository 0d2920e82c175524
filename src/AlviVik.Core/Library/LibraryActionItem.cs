/*
 * Holds one library action as three strings (task, due and status), compared by value as a record.
 */
namespace AlviVik.Core.Library;

public sealed record LibraryActionItem(string Task, string Due, string Status);
