namespace AlviVik.Core.Dictation;

/// <summary>
/// The system clipboard as <see cref="ClipboardSwap"/> needs it: every format read off it,
/// text written over it, and the change count that tells whether someone else wrote since.
/// </summary>
public interface IClipboardAccess
{
    IReadOnlyList<ClipboardFormat> Read();

    /// <summary>Publishes the text alone; returns the clipboard's sequence after the write.</summary>
    long WriteText(string text);

    /// <summary>
    /// Compared with the value WriteText returned to tell whether another writer changed the
    /// clipboard since.
    /// </summary>
    long Sequence { get; }

    /// <summary>Puts the saved formats back.</summary>
    void Replace(IReadOnlyList<ClipboardFormat> formats);
}
