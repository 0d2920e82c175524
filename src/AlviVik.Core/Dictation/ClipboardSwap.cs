namespace AlviVik.Core.Dictation;

/// <summary>
/// One clipboard representation: the format id, its name where it has one (most predefined
/// formats have no name and must round-trip as ids, or every RTF paste breaks), and bytes.
/// </summary>
public sealed record ClipboardFormat(uint Id, string? Name, byte[] Data)
{
    // Record equality over byte[] is reference equality; the round trip test must compare
    // content, the same way the Swift tests compare Data.
    public bool Equals(ClipboardFormat? other) =>
        other is not null
        && Id == other.Id
        && Name == other.Name
        && Data.AsSpan().SequenceEqual(other.Data);

    public override int GetHashCode() => HashCode.Combine(Id, Name, Data.Length);
}

/// <summary>
/// Steps aside for the dictation paste and puts the clipboard back (ClipboardSwap.swift):
/// every representation the clipboard holds, text or image or rich text or files, is read,
/// the text inserted, and the originals written back. One format flattening to text and the
/// rest lost is the expensive failure, so this takes all of them.
/// </summary>
public static class ClipboardSwap
{
    /// <summary>
    /// Takes the clipboard: every saved format read off it, then `text` published over all
    /// of it. The result holds what was saved and the clipboard's sequence after the write.
    /// </summary>
    public static Pending Put(string text, IClipboardAccess clipboard)
    {
        ArgumentNullException.ThrowIfNull(clipboard);
        // Must run before WriteText, since the write publishes the text over everything the
        // clipboard held.
        IReadOnlyList<ClipboardFormat> saved = clipboard.Read();
        // This is the sequence after our own write, the value Restore compares against.
        long ours = clipboard.WriteText(text);
        return new Pending(saved, ours);
    }

    /// <summary>
    /// Puts the clipboard back. False, leaving whatever is there, where the change count has
    /// moved since Put: the user copied something of their own in the gap, and that is the
    /// one clipboard content that outranks a restore.
    /// </summary>
    public static bool Restore(Pending pending, IClipboardAccess clipboard)
    {
        ArgumentNullException.ThrowIfNull(pending);
        ArgumentNullException.ThrowIfNull(clipboard);
        // Any change after Put moves Sequence off Ours, and then the saved formats are not written
        // back.
        if (clipboard.Sequence != pending.Ours)
        {
            return false;
        }
        clipboard.Replace(pending.Saved);
        return true;
    }

    /// <summary>
    /// Ours is a sequence number, not the text that was written.
    /// </summary>
    public sealed record Pending(IReadOnlyList<ClipboardFormat> Saved, long Ours);
}
