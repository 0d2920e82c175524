/*
 * Checks the 48-to-16 kHz resampler with pure tones: output length and level, suppression above 8
 * kHz, and that splitting the input differently gives identical output.
 */
using AlviVik.Audio;

namespace AlviVik.Tests.Platform;

public class ResamplerTests
{
    static float[] Tone(double hz, int samples) =>
        Enumerable.Range(0, samples).Select(i => (float)(0.5 * Math.Sin(2 * Math.PI * hz * i / 48_000))).ToArray();

    /// <summary>RMS away from the ends, where the filter has no run-in.</summary>
    static double SteadyRms(float[] x) =>
        Math.Sqrt(x.Skip(1000).Take(x.Length - 2000).Average(v => (double)v * v));

    /// <summary>
    /// Feeds the input in chunks of the given size, the last one shorter if needed, then appends
    /// what Flush releases.
    /// </summary>
    static float[] Resample(float[] input, int chunk)
    {
        var r = new Resampler48To16();
        var output = new List<float>();
        for (int at = 0; at < input.Length; at += chunk)
            output.AddRange(r.Process(input.AsSpan(at, Math.Min(chunk, input.Length - at))));
        output.AddRange(r.Flush());
        return output.ToArray();
    }

    [Fact]
    public void One_second_at_48k_becomes_one_second_at_16k_with_speech_band_kept_and_chunking_irrelevant()
    {
        float[] input = Tone(1_000, 48_000);

        float[] chunked = Resample(input, 480);

        Assert.Equal(16_000, chunked.Length);
        // A single whole-input chunk must give exactly the same samples as 480-sample chunks.
        Assert.Equal(Resample(input, input.Length), chunked);
        Assert.InRange(SteadyRms(chunked) / SteadyRms(input), 0.99, 1.01);
    }

    [Fact]
    public void A_tone_above_the_new_nyquist_is_filtered_out_instead_of_folding_into_speech()
    {
        float[] output = Resample(Tone(12_000, 48_000), 480);

        // 12 kHz lies above the 8 kHz Nyquist of 16 kHz output and must come out below a
        // thousandth of the tone's 0.5 amplitude.
        Assert.True(SteadyRms(output) < 1e-3 * 0.5, $"rms {SteadyRms(output)}");
    }

    [Fact]
    public void A_flushed_resampler_refuses_more_input()
    {
        var r = new Resampler48To16();
        r.Flush();

        Assert.Throws<InvalidOperationException>(() => r.Process(new float[3]));
    }
}
