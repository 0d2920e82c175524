using System.Globalization;

namespace AlviVik.Core.Store;

/// <summary>
/// Finder's order, Swift's <c>localizedStandardCompare</c>: the user's language, case ignored,
/// and runs of digits compared as numbers, so "item 2" sorts before "item 10".
/// </summary>
public sealed class LocalizedOrder : IComparer<string>
{
    /// <summary>
    /// The comparer holds no state, so one shared instance serves every sort; the culture is read
    /// on each call, not captured here.
    /// </summary>
    public static readonly LocalizedOrder Instance = new();

    public int Compare(string? x, string? y) =>
        string.Compare(x, y, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase | CompareOptions.NumericOrdering);
}
