namespace AlviVik.Audio;

/// <summary>Post-crash repair for the part wav: truncate to the whole frames actually
/// present on disk and make both length fields agree with that end. Run on a part left
/// behind by a crash before it is read.</summary>
public static class PartWavRepair
{
    /// <returns>true when the file was already consistent or is now repaired; false
    /// when it is not a wav with the layout this writer produces.</returns>
    public static bool Repair(string path)
    {
        using var f = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
        if (f.Length < PartWavWriter.HeaderBytes) return false;
        byte[] h = new byte[PartWavWriter.HeaderBytes];
        f.ReadExactly(h);
        if (!"RIFF"u8.SequenceEqual(h.AsSpan(0, 4)) || !"WAVE"u8.SequenceEqual(h.AsSpan(8, 4)))
            return false;
        // The recorder writes fixed-layout canonical parts; a file with any other data
        // offset was not written by this writer and is not repaired by this writer either.
        if (!"data"u8.SequenceEqual(h.AsSpan(36, 4))) return false;
        ushort blockAlign = BitConverter.ToUInt16(h, 32);
        // Zero would divide by zero in the rounding below.
        if (blockAlign == 0) return false;
        // Capped so 36 + data still fits the uint RIFF size field; bytes past the cap are cut off.
        long available = Math.Min(f.Length - PartWavWriter.HeaderBytes, uint.MaxValue - 36);
        // Drops a partly written last frame: 10 bytes past the header with blockAlign 4 keep 8.
        long data = available / blockAlign * blockAlign;
        f.SetLength(PartWavWriter.HeaderBytes + data);
        f.Seek(4, SeekOrigin.Begin);
        f.Write(BitConverter.GetBytes((uint)(36 + data)));
        f.Seek(40, SeekOrigin.Begin);
        f.Write(BitConverter.GetBytes((uint)data));
        f.Flush(flushToDisk: true);
        return true;
    }
}
