using System.Text;

namespace AlviVik.Core.Library;

/// <summary>
/// Project-wide chip identity. `Normalize(FormC)` and exact ordinal comparison:
/// canonically-equal spellings unify, while case remains distinct.
/// </summary>
public sealed record LibraryChip(LibraryChip.ChipKind Kind, string Text)
{
    /// <summary>
    /// Record equality compares Text raw, without normalization; use Same wherever
    /// canonically-equal spellings must match.
    /// </summary>
    public bool Same(LibraryChip other) =>
        Kind == other.Kind
        && string.Equals(
            Text.Normalize(NormalizationForm.FormC),
            other.Text.Normalize(NormalizationForm.FormC),
            StringComparison.Ordinal);

    public enum ChipKind { Person, Project, Topic, Pending, Progress }
}
