/*
 * Runs one spoken sentence followed by silence through the native engine directly and checks that
 * the dictation measurement decides to insert the text, and where.
 */
using AlviVik.Audio;
using AlviVik.Engine;
using AlviVik.Engine.Native;
using AlviVik.EngineHost;

namespace AlviVik.Tests.Engine;

public class DictateFileTests
{
    [Fact]
    public void A_sentence_then_two_seconds_of_silence_is_inserted_after_the_speech()
    {
        using var dir = new TempDir();
        // The 32,000 zero samples appended after the speech are two seconds at 16 kHz.
        float[] pcm = [.. WavFile.Read16kMono(StandIn.Speak(dir, "hello world, this is a test of the recording")), .. new float[32_000]];
        Assert.True(Program.Verify(StandIn.EngineDir).Ok);
        using var native = NemoSpeech.Create(StandIn.Model("asr"), StandIn.Model("diar"), -1, DiarGeometry.Fast);

        var result = DictateFile.Measure(native, pcm);

        Assert.Equal("insert", result.Verdict);
        Assert.Contains("hello world", result.Text);
        Assert.Contains("recording", result.Text);
        // The insertion point must fall at least one second after the last word ends and no later
        // than the end of the audio.
        Assert.InRange(result.InsertedAtSeconds, result.Words[^1].End + 1, result.AudioSeconds);
    }
}
