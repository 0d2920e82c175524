using System.Diagnostics;
using AlviVik.Audio;
using AlviVik.Engine;
using AlviVik.EngineHost;

namespace AlviVik.Tests.Engine;

/// <summary>The engine through its client and the real host process, over the native stand-in.</summary>
public class EngineHostTests
{
    [Fact]
    public async Task Speech_pushed_on_mic_comes_back_final_as_its_words_with_times()
    {
        using var dir = new TempDir();
        var samples = WavFile.Read16kMono(StandIn.Speak(dir, "hello world, this is a test of the recording"));
        FinalMsg final;
        await using (var client = new EngineClient(StandIn.Host, StandIn.EngineDir, dir["engine.log"]))
        {
            await client.StartAsync();
            var ready = await client.LoadAsync(StandIn.Load());
            Assert.True(ready.Transcribing, string.Join("; ", ready.Problems));
            IEngine engine = new EngineClientEngine(client);
            await engine.OpenAsync("mic", true);
            // At 16 kHz each 1600-sample chunk is 0.1 s of audio.
            foreach (var chunk in samples.Chunk(1600))
                engine.Push("mic", chunk);
            // The 30 s bound makes a finish that never completes fail the test instead of hanging
            // it.
            final = await engine.FinishAsync("mic").WaitAsync(TimeSpan.FromSeconds(30));
        }

        Assert.Equal("mic", final.Channel);
        var words = final.Segments.Select(s => s.Text).ToList();
        // Intersect keeps the recognised words that are in the list, in the order they were
        // recognised and without repeats. Filler words like "this" may be missing, but the four
        // key words must all appear in spoken order.
        Assert.Equal(["hello", "world", "test", "recording"], words.Intersect(["hello", "world", "test", "recording"]));
        // Each segment must have positive length and end no later than the next one starts.
        Assert.All(final.Segments.Zip(final.Segments.Skip(1)), p => Assert.True(p.First.Start < p.First.End && p.First.End <= p.Second.Start));
        // The upper bound is the audio length in seconds; for example, 48000 samples gives 3.0 s.
        Assert.InRange(final.Segments[^1].End, 2.0, samples.Length / 16000.0);
        Assert.Contains(final.Turns, t => t.Speaker == "mic:0");
        // The log is read after the using block has disposed the client.
        Assert.Contains("host exiting", File.ReadAllText(dir["engine.log"]));
    }

    [Fact]
    public async Task An_altered_engine_manifest_loads_nothing_and_the_damage_is_named()
    {
        using var dir = new TempDir();
        var engineDir = Directory.CreateDirectory(dir["engine"]).FullName;
        foreach (var file in Directory.GetFiles(StandIn.EngineDir))
            File.Copy(file, Path.Combine(engineDir, Path.GetFileName(file)));
        var manifest = Path.Combine(engineDir, "MANIFEST.txt");
        var lines = File.ReadAllLines(manifest);
        // Flips the first character of the manifest's second line between '0' and '1' (any other
        // character becomes '1'), so that entry no longer matches its file.
        lines[1] = (lines[1][0] == '0' ? "1" : "0") + lines[1][1..];
        File.WriteAllLines(manifest, lines);

        await using var client = new EngineClient(StandIn.Host, engineDir, dir["engine.log"]);
        await client.StartAsync();
        var ready = await client.LoadAsync(StandIn.Load());

        Assert.False(ready.Transcribing);
        Assert.Equal("AlviVik's files are damaged. Reinstall it from app-downloads.example.", Assert.Single(ready.Problems));
        Assert.Contains("engine files damaged: libnemo_speech_asr_c.so has SHA-256", File.ReadAllText(dir["engine.log"]));
    }

    [Fact]
    public async Task A_model_that_will_not_load_is_blamed_only_when_it_fails_its_hash()
    {
        using var dir = new TempDir();
        var asr = dir["asr.model"];
        File.WriteAllText(asr, File.ReadAllText(StandIn.Model("asr")).Replace("alvivik-standin-asr", "alvivik-standin-xyz"));

        await using var client = new EngineClient(StandIn.Host, StandIn.EngineDir, dir["engine.log"]);
        await client.StartAsync();
        var ready = await client.LoadAsync(StandIn.Load(asr));

        Assert.False(ready.Transcribing);
        Assert.Equal("Transcription models · Damaged. Reinstalling AlviVik repairs them.", Assert.Single(ready.Problems));
        Assert.Contains("is not a alvivik-standin-asr model", File.ReadAllText(dir["engine.log"]));
    }

    [Fact]
    public async Task A_load_cut_off_by_the_host_ending_fails_instead_of_waiting_forever()
    {
        using var dir = new TempDir();
        await using var client = new EngineClient(StandIn.Host, StandIn.EngineDir, dir["engine.log"]);
        await client.StartAsync();
        // The log path is unique to this test's directory, so it picks out exactly this client's
        // host.
        var host = Process.GetProcesses().Single(p => CommandLine(p).Contains(dir["engine.log"]));
        // SIGSTOP suspends the host without ending it.
        await Process.Start("kill", ["-STOP", host.Id.ToString()]).WaitForExitAsync(); // it reads no more

        // 4 << 20 is 4,194,304 characters, enough that the write stalls once the stopped host
        // stops reading.
        var load = client.LoadAsync(StandIn.Load(new string('a', 4 << 20)));
        // The delay gives the write time to stall before the host is killed.
        await Task.Delay(500);
        host.Kill();

        await Assert.ThrowsAsync<EngineFaultException>(() => load.WaitAsync(TimeSpan.FromSeconds(10)));
    }

    private static string CommandLine(Process process)
    {
        // Processes that exit or cannot be read yield "", so the search in the load test skips
        // them.
        try { return File.ReadAllText($"/proc/{process.Id}/cmdline"); }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException) { return ""; }
    }

    [Fact]
    public async Task A_channel_opened_before_the_models_is_a_fault_that_fails_its_finish()
    {
        using var dir = new TempDir();
        var faults = new List<FaultMsg>();
        await using var client = new EngineClient(StandIn.Host, StandIn.EngineDir, dir["engine.log"]);
        // Records each fault the client raises, so the message can be checked after the failed
        // finish.
        client.Fault += faults.Add;
        await client.StartAsync();

        // No LoadAsync comes first, so the channel opens with no models loaded.
        await client.OpenAsync("mic", false);
        var error = await Assert.ThrowsAsync<EngineFaultException>(() => client.FinishAsync("mic"));

        Assert.Equal("runtime", error.Fault.Kind);
        Assert.Equal("The engine has not loaded the models.", faults[0].Message);
    }
}
