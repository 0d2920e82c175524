/*
 * Reads a WAV file into mono floats. It checks the RIFF header, then walks the chunks until
 * "data", using the format from the last "fmt " chunk seen before it. Frames are averaged across
 * channels, and 48 kHz audio is resampled to 16 kHz.
 */
using System.Buffers.Binary;
using System.Text;

namespace AlviVik.Audio;

/// A WAV file's audio as mono floats: 16-bit PCM or 32-bit float, channels averaged.
public static class WavFile
{
    private const int Pcm = 1, Float = 3, Extensible = 0xFFFE;

    /// The recording as the engine takes it: 16 kHz mono. 48 kHz is brought down with the app's own resampler, the
    /// one the microphone's audio goes through.
    public static float[] Read16kMono(string path)
    {
        var (mono, rate) = ReadMono(path);
        return To16k(mono, rate);
    }

    public static (float[] Samples, int Rate) ReadMono(string path)
    {
        var bytes = File.ReadAllBytes(path);
        if (bytes.Length < 12 || Encoding.ASCII.GetString(bytes, 0, 4) != "RIFF" || Encoding.ASCII.GetString(bytes, 8, 4) != "WAVE")
            throw new InvalidDataException("not a WAV file");

        int format = 0, channels = 0, rate = 0, bits = 0;
        // Every chunk header is 8 bytes, so the loop stops when fewer than 8 bytes remain.
        for (var at = 12; at + 8 <= bytes.Length;)
        {
            var id = Encoding.ASCII.GetString(bytes, at, 4);
            // A declared size larger than the bytes left is cut to what remains, so a truncated
            // file yields its partial data rather than an out-of-range slice.
            var size = (int)Math.Min(BinaryPrimitives.ReadUInt32LittleEndian(bytes.AsSpan(at + 4)), (uint)(bytes.Length - at - 8));
            var body = bytes.AsSpan(at + 8, size);
            if (id == "fmt " && size >= 16)
            {
                format = BinaryPrimitives.ReadUInt16LittleEndian(body);
                channels = BinaryPrimitives.ReadUInt16LittleEndian(body[2..]);
                rate = BinaryPrimitives.ReadInt32LittleEndian(body[4..]);
                bits = BinaryPrimitives.ReadUInt16LittleEndian(body[14..]);
                // For the extensible format, the actual format code is the first two bytes of the
                // subformat, at offset 24 of the fmt body.
                if (format == Extensible && size >= 26) format = BinaryPrimitives.ReadUInt16LittleEndian(body[24..]);
            }
            else if (id == "data")
            {
                // A data chunk before any fmt chunk leaves the format at 0, which Mono rejects.
                return (Mono(body, format, bits, channels), rate);
            }
            // Chunks are padded to even lengths, so a 5-byte chunk advances 8 + 5 + 1 = 14 bytes.
            at += 8 + size + (size & 1);
        }
        throw new InvalidDataException("the WAV file has no audio");
    }

    private static float[] Mono(ReadOnlySpan<byte> data, int format, int bits, int channels)
    {
        var width = (format, bits) switch
        {
            (Pcm, 16) => 2,
            (Float, 32) => 4,
            _ => throw new InvalidDataException($"format {format} at {bits} bits: only 16-bit PCM and 32-bit float are read"),
        };
        if (channels < 1) throw new InvalidDataException("the WAV file names no channels");
        // Bytes that do not fill a whole frame are dropped: 10 bytes of 16-bit stereo give 2
        // frames and 2 leftover bytes.
        var frames = data.Length / (width * channels);
        var mono = new float[frames];
        for (var i = 0; i < frames; i++)
        {
            float sum = 0;
            for (var c = 0; c < channels; c++)
            {
                var sample = data.Slice(((i * channels) + c) * width, width);
                // 16-bit samples are divided by 32768, so -32768 maps to -1.0.
                sum += width == 2 ? BinaryPrimitives.ReadInt16LittleEndian(sample) / 32768f : BinaryPrimitives.ReadSingleLittleEndian(sample);
            }
            mono[i] = sum / channels;
        }
        return mono;
    }

    private static float[] To16k(float[] mono, int rate)
    {
        if (rate == 16_000) return mono;
        if (rate != 48_000) throw new InvalidDataException($"{rate} Hz: only 16 kHz and 48 kHz files are read");
        var resampler = new Resampler48To16();
        return [.. resampler.Process(mono), .. resampler.Flush()];
    }
}
