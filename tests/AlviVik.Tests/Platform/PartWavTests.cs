/*
 * Tests the crash-tolerant WAV writer and its repair. The writer refreshes the header's sizes only
 * once enough time has passed, so a crash leaves stale sizes, and repair recomputes them from the
 * file's length.
 */
using AlviVik.Audio;

namespace AlviVik.Tests.Platform;

public class PartWavTests
{
    /// <summary>
    /// Reads the RIFF size at offset 4 and the data size at offset 40; sharing ReadWrite lets it
    /// read while the writer still holds the file open.
    /// </summary>
    static (uint Riff, uint Data) Sizes(string path)
    {
        using var f = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        var h = new byte[PartWavWriter.HeaderBytes];
        f.ReadExactly(h);
        return (BitConverter.ToUInt32(h, 4), BitConverter.ToUInt32(h, 40));
    }

    [Fact]
    public void After_a_crash_the_header_covers_everything_up_to_the_last_refresh()
    {
        using var dir = new TempDir();
        var now = new DateTime(2026, 1, 1);
        // The clock returns the captured now, so the test moves time by hand.
        var writer = new PartWavWriter(dir["part.wav"], () => now);

        now += TimeSpan.FromSeconds(1);
        writer.Write(new float[2 * 1000]);
        Assert.Equal(0u, Sizes(dir["part.wav"]).Data); // not yet due
        now += TimeSpan.FromSeconds(5);
        writer.Write(new float[2 * 500]); // due: 1500 frames go into the header
        writer.Write(new float[2 * 300]);
        writer.Dispose(); // the process dies: no Finalise

        // 1500 frames of two 16-bit samples are 6000 bytes, and RIFF counts 36 more, while the
        // file itself still holds all 1800 frames.
        Assert.Equal((36u + 6000, 6000u), Sizes(dir["part.wav"]));
        Assert.Equal(44 + 1800 * 4, new FileInfo(dir["part.wav"]).Length);
    }

    [Fact]
    public void Samples_are_saturated_and_NaN_becomes_silence()
    {
        using var dir = new TempDir();
        using (var writer = new PartWavWriter(dir["part.wav"]))
        {
            writer.Write([2f, -2f, float.NaN, 0.5f]);
            writer.Finalise();
        }

        byte[] data = File.ReadAllBytes(dir["part.wav"])[44..];
        short[] samples = Enumerable.Range(0, 4).Select(i => BitConverter.ToInt16(data, 2 * i)).ToArray();
        // Out-of-range values clamp to ±32767, NaN writes 0, and 0.5 × 32767 = 16383.5 rounds to
        // 16384.
        Assert.Equal([32767, -32767, 0, 16384], samples);
    }

    [Fact]
    public void Repair_cuts_a_torn_frame_and_makes_both_lengths_match_the_file()
    {
        using var dir = new TempDir();
        string path = dir["part.wav"];
        using (var writer = new PartWavWriter(path))
            writer.Write(new float[2 * 100]); // header still says 0 frames
        using (var f = new FileStream(path, FileMode.Append))
            f.Write(new byte[3]); // half a frame from the write the crash cut short

        Assert.True(PartWavRepair.Repair(path));

        // 100 frames are 400 bytes; the three torn bytes are dropped and both header sizes are
        // rewritten to match.
        Assert.Equal(44 + 400, new FileInfo(path).Length);
        Assert.Equal((36u + 400, 400u), Sizes(path));
    }

    [Fact]
    public void Repair_leaves_a_file_that_is_not_a_part_wav_alone()
    {
        using var dir = new TempDir();
        byte[] notWav = new byte[100];
        File.WriteAllBytes(dir["x.wav"], notWav);

        Assert.False(PartWavRepair.Repair(dir["x.wav"]));
        Assert.Equal(notWav, File.ReadAllBytes(dir["x.wav"]));
    }
}
