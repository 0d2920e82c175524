namespace AlviVik.Core.Store;

/// <summary>
/// One checklist entry: deterministic work pulled out of the file. Only
/// Task is required; Due may be absent and Status defaults to "open". Preserved holds the
/// values as they were parsed, keyed by field, so a field whose canonical form is unchanged
/// is written back exactly as the user wrote it.
/// </summary>
public sealed record ActionItem(
    string Task,
    string? Due = null,
    string Status = "open")
{
    /// <summary>
    /// Empty by default, so an item built in code writes every field fresh.
    /// </summary>
    public Dictionary<string, PreservedValue> Preserved { get; init; } = [];

    internal YamlNode Node
    {
        get
        {
            // The parsed node is reused only when the current value's canonical form matches the
            // one recorded at parse.
            YamlPair Put(string key, string canon, YamlNode fresh) =>
                Preserved.TryGetValue(key, out var old) && old.Canon == canon ? new YamlPair(key, old.Node) : new YamlPair(key, fresh);
            // Keys always come out task, due, status. A null Due is written as an explicit null,
            // not left out.
            return new YamlNode.Mapping([
                Put("task", Note.Canon(Task), new YamlNode.Str(Task)),
                Put("due", Note.Canon(Due), Due is not null ? new YamlNode.Str(Due) : YamlNode.Null.Instance),
                Put("status", Note.Canon(Status), new YamlNode.Str(Status))]);
        }
    }
}
