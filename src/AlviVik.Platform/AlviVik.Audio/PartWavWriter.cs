namespace AlviVik.Audio;

/// <summary>Writes a part as 16-bit stereo PCM at 48 kHz. The file is written in place, and
/// the header sizes are refreshed and flushed to disk at least every five seconds, so a
/// crash leaves a file that is readable up to the last refresh.</summary>
public sealed class PartWavWriter : IDisposable
{
    public const int SampleRate = 48_000, Channels = 2, BlockAlign = 4, HeaderBytes = 44;
    public static readonly TimeSpan HeaderInterval = TimeSpan.FromSeconds(5);

    private readonly FileStream _file;
    // Injectable so tests need not wait for the header interval; the default is the
    // UTC wall clock.
    private readonly Func<DateTime> _clock;
    private DateTime _lastHeader;
    private bool _finalised;
    private byte[] _scratch = [];

    public PartWavWriter(string path, Func<DateTime>? clock = null)
    {
        _clock = clock ?? (() => DateTime.UtcNow);
        // FileShare.Read lets a reader open the part while it is still being recorded.
        _file = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read,
            bufferSize: 1 /* no managed buffering */);
        WriteHeader();
        _lastHeader = _clock();
    }

    public long Frames { get; private set; }

    /// <summary>Stereo float → PCM16, saturating, no NaN/Inf reaching the medium.</summary>
    public void Write(ReadOnlySpan<float> stereoInterleaved)
    {
        ObjectDisposedException.ThrowIf(_finalised, this);
        // An odd trailing sample is dropped so only whole frames are written: 5 floats write 4
        // samples, 2 frames.
        int n = stereoInterleaved.Length / 2 * 2;
        if (n == 0) return;
        if (_scratch.Length < n * 2) _scratch = new byte[n * 2];
        for (int i = 0; i < n; i++)
        {
            float f = stereoInterleaved[i];
            // Clamp maps ±Infinity to ±1; NaN is set to 0 first because Clamp would pass it
            // through.
            float safe = float.IsNaN(f) ? 0f : Math.Clamp(f, -1f, 1f);
            // Scales by 32767, so -1 gives -32767, never -32768; 0.5 gives 16383.5, rounded to
            // 16384.
            short s = (short)Math.Round(safe * short.MaxValue, MidpointRounding.AwayFromZero);
            // Little-endian, low byte first, as PCM wav requires.
            _scratch[2 * i] = (byte)(s & 0xFF);
            _scratch[2 * i + 1] = (byte)((s >> 8) & 0xFF);
        }
        _file.Write(_scratch, 0, n * 2);
        Frames += n / 2;
        // The interval is only checked on a write, so no refresh happens while no audio arrives.
        if (_clock() - _lastHeader >= HeaderInterval) RewriteHeader();
    }

    /// <summary>Rewrites the header with the current sizes and flushes it to disk.</summary>
    public void FlushHeader()
    {
        ObjectDisposedException.ThrowIf(_finalised, this);
        RewriteHeader();
    }

    /// <summary>Clean stop: writes the final sizes and closes the file.</summary>
    public void Finalise()
    {
        if (_finalised) return;
        RewriteHeader();
        _finalised = true;
        _file.Dispose();
    }

    public void Dispose()
    {
        // Without Finalise the header keeps the sizes from the last refresh.
        if (!_finalised) _file.Dispose();
        _finalised = true;
    }

    /// <summary>The header is built as a fresh buffer, written in one piece at the start of
    /// the file, and the file is then flushed to disk.</summary>
    private void RewriteHeader()
    {
        // The header write leaves the position at 44; restoring it keeps later samples appended
        // after the data.
        long keep = _file.Position;
        _file.Seek(0, SeekOrigin.Begin);
        WriteHeader();
        _file.Seek(keep, SeekOrigin.Begin);
        _file.Flush(flushToDisk: true);
        _lastHeader = _clock();
    }

    private void WriteHeader() => _file.Write(Header(Frames * BlockAlign));

    internal static byte[] Header(long dataBytes)
    {
        // Capped so 36 + data fits the uint RIFF size; longer parts keep the capped sizes.
        uint data = (uint)Math.Min(dataBytes, uint.MaxValue - 36);
        byte[] h = new byte[HeaderBytes];
        "RIFF"u8.CopyTo(h);
        BitConverter.TryWriteBytes(h.AsSpan(4), 36 + data);
        "WAVEfmt "u8.CopyTo(h.AsSpan(8));
        BitConverter.TryWriteBytes(h.AsSpan(16), 16u);
        BitConverter.TryWriteBytes(h.AsSpan(20), (ushort)1); // PCM
        BitConverter.TryWriteBytes(h.AsSpan(22), (ushort)Channels);
        BitConverter.TryWriteBytes(h.AsSpan(24), (uint)SampleRate);
        BitConverter.TryWriteBytes(h.AsSpan(28), (uint)(SampleRate * BlockAlign));
        BitConverter.TryWriteBytes(h.AsSpan(32), (ushort)BlockAlign);
        BitConverter.TryWriteBytes(h.AsSpan(34), (ushort)16);
        "data"u8.CopyTo(h.AsSpan(36));
        BitConverter.TryWriteBytes(h.AsSpan(40), data);
        return h;
    }
}
