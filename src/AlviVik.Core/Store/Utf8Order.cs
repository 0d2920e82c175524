namespace AlviVik.Core.Store;

using AlviVik.Core.Text;

/// <summary>
/// Ordering by UTF-8 bytes — what the archive's hierarchy and retrieval order mean wherever
/// the two apps meet (Python's sort(key=str.encode())
/// is lexicographic over bytes, shorter prefix first).
/// </summary>
public static class Utf8Order
{
    /// <summary>
    /// Unlike UTF-16 ordinal order, this sorts supplementary characters after U+E000–U+FFFF, as
    /// code points do.
    /// </summary>
    public static int Compare(string a, string b) =>
        ((ReadOnlySpan<byte>) StrictUtf8.Encoding.GetBytes(a)).SequenceCompareTo(StrictUtf8.Encoding.GetBytes(b));
}
