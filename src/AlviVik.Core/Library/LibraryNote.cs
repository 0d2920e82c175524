/*
 * An immutable note record for the library, with init-only properties that default to empty
 * strings or empty lists, plus a computed lowercase search string built from its text fields.
 */
namespace AlviVik.Core.Library;

public sealed record LibraryNote
{
    public string Id { get; init; } = "";
    public string Title { get; init; } = "";
    public string Summary { get; init; } = "";
    public string Preview { get; init; } = "";
    public string Captured { get; init; } = "";
    public double? DurationSec { get; init; }
    /// <summary>
    /// Notes built without an explicit type fall back to "memo".
    /// </summary>
    public string Type { get; init; } = "memo";
    public string Source { get; init; } = "";
    public string Engine { get; init; } = "";
    public string Quality { get; init; } = "";
    public bool Distilled { get; init; }
    /// <summary>
    /// Each list defaults to an empty array rather than null, so Haystack can concatenate the lists
    /// directly.
    /// </summary>
    public IReadOnlyList<string> Topics { get; init; } = Array.Empty<string>();
    public IReadOnlyList<string> People { get; init; } = Array.Empty<string>();
    public IReadOnlyList<string> Projects { get; init; } = Array.Empty<string>();
    public IReadOnlyList<LibraryActionItem> ActionItems { get; init; } = Array.Empty<LibraryActionItem>();
    public string Path { get; init; } = "";
    public string Waveform { get; init; } = "";
    public string Transcript { get; init; } = "";
    public string Media { get; init; } = "";
    public string Video { get; init; } = "";
    public string SourceUuid { get; init; } = "";

    /// <summary>
    /// Rebuilt on each access; Engine, Path, Transcript, media and captured fields are left out.
    /// Empty fields still add a separator: Id "" and Title "Plan" give " plan …".
    /// </summary>
    public string Haystack => Text.SwiftText.Lowercased(string.Join(
        " ",
        new[] { Id, Title, Summary, Preview, Source, Quality }
            .Concat(Topics).Concat(People).Concat(Projects)
            .Concat(ActionItems.Select(it => it.Task))));
}
