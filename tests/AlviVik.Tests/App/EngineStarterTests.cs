/*
 * Checks how the engine gets started: which backends are tried and in what order, how a failed
 * graphics attempt falls back to the processor and is remembered, and what caveat an unavailable
 * engine carries when models are missing or the host reports a problem. Every test drives
 * EngineStarter.StartAsync through Seams, which replaces each outside dependency with a delegate:
 * the backend probe, the model check, the per-attempt loader, and two more delegates that return
 * false and do nothing.
 */
using AlviVik.App.Recorder;
using AlviVik.Core.Compute;
using AlviVik.Engine;
using static AlviVik.App.Recorder.EngineStarter;

namespace AlviVik.Tests.Recorder;

public class EngineStarterTests
{
    [Fact]
    public void The_graphics_card_is_tried_before_the_processor_until_it_has_failed_once()
    {
        // The card's name is only carried along; the attempt list depends on the backend being
        // Vulkan and on whether Vulkan failed before.
        var card = new EngineBackend.Vulkan("RTX 4070");

        // Vulkan comes first and the processor always follows as the last resort; once Vulkan has
        // failed, it is left out entirely.
        Assert.Equal([new("vulkan", 0, true), new("cpu", -1, false)], EngineChoice.Attempts(card, vulkanFailedBefore: false));
        Assert.Equal([new EngineAttempt("cpu", -1, false)], EngineChoice.Attempts(card, vulkanFailedBefore: true));
    }

    [Fact]
    public void A_machine_without_a_graphics_card_runs_on_the_processor_and_old_Windows_on_nothing()
    {
        // No adapters means the processor, even though a Vulkan loader is present.
        Assert.IsType<EngineBackend.Cpu>(ComputeProbe.Decide(new ComputeFacts(0, [], VulkanLoader: true)));
        // A first value of 19045 counts as too old, whatever the adapter.
        Assert.IsType<EngineBackend.OsTooOld>(ComputeProbe.Decide(new ComputeFacts(19045, [new GpuAdapter("RTX", 0x10DE, 8L << 30)], true)));
    }

    [Fact]
    public async Task A_card_that_fails_falls_back_to_the_processor_and_is_not_tried_again()
    {
        List<EngineAttempt> tried = [];
        bool remembered = false;
        var engine = new UnavailableEngine("stands for a loaded engine");
        // The loader fails every attempt whose OnGpu is true and loads on the processor, so
        // exactly two attempts are expected.
        var seams = Seams(new EngineBackend.Vulkan("RTX 4070"), ModelStatus.Ready, attempt =>
        {
            tried.Add(attempt);
            return attempt.OnGpu
                ? AttemptOutcome.Failed("Vulkan device lost")
                : AttemptOutcome.Loaded(engine, new Client(), new ReadyMsg(true, true, [], 0));
        }) with { RememberVulkanFailed = () => remembered = true };

        EngineStart start = await StartAsync(_ => { }, seams);

        Assert.Equal(["vulkan", "cpu"], tried.Select(a => a.Folder));
        Assert.True(remembered);
        Assert.Same(engine, start.Engine);
        Assert.True(start.Diarizing);
        // The label gives the processor's reason and not the Vulkan failure, even though the probe
        // chose Vulkan.
        Assert.Equal("Processor (no compatible graphics card)", start.Label);
    }

    [Fact]
    public async Task Without_models_no_engine_is_started_and_the_recording_is_audio_only()
    {
        // With models Missing, no attempt may run; the throwing loader makes any attempt fail the
        // test.
        var seams = Seams(new EngineBackend.Cpu("no compatible graphics card"), ModelStatus.Missing,
            _ => throw new InvalidOperationException("no engine may start"));

        EngineStart start = await StartAsync(_ => { }, seams);

        Assert.Null(start.Client);
        Assert.StartsWith("AlviVik can't find its speech models.", Assert.IsType<UnavailableEngine>(start.Engine).Caveat);
    }

    [Fact]
    public async Task A_damaged_engine_folder_leaves_the_hosts_reason_as_the_caveat()
    {
        const string Damaged = "AlviVik's files are damaged. Reinstall it from app-downloads.example.";
        var seams = Seams(new EngineBackend.Cpu("no compatible graphics card"), ModelStatus.Ready,
            _ => AttemptOutcome.Failed(AudioOnlyCaveat.FromProblems([Damaged])));

        EngineStart start = await StartAsync(_ => { }, seams);

        // The host's problem text becomes the caveat unchanged, and the label wraps it in "Not
        // available (...)".
        Assert.Equal(Damaged, Assert.IsType<UnavailableEngine>(start.Engine).Caveat);
        Assert.Equal($"Not available ({Damaged})", start.Label);
    }

    private static EngineStarterSeams Seams(EngineBackend backend, ModelStatus models, Func<EngineAttempt, AttemptOutcome> attempt) =>
        new(() => backend, () => Task.FromResult(models), a => Task.FromResult(attempt(a)), () => false, () => { });

    /// <summary>
    /// A do-nothing disposable that stands for the loaded engine's client.
    /// </summary>
    private sealed class Client : IAsyncDisposable
    {
        public ValueTask DisposeAsync() => ValueTask.CompletedTask;
    }
}
