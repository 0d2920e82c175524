using AlviVik.Engine;

namespace AlviVik.App.Recorder;

/// <summary>
/// Where the probe says the engine can run. Windows too old for any engine is a
/// backend of its own, so the starter can say so without opening the store.
/// </summary>
public abstract record EngineBackend
{
    /// <summary>
    /// The private constructor keeps every backend to the three nested records, so switches over it
    /// are complete.
    /// </summary>
    private EngineBackend() { }

    /// <summary>A graphics card the Vulkan engine can use, the processor behind it.</summary>
    public sealed record Vulkan(string AdapterName) : EngineBackend;

    /// <summary>The processor only, and why no graphics card.</summary>
    public sealed record Cpu(string Reason) : EngineBackend;

    /// <summary>No engine loads on this Windows.</summary>
    public sealed record OsTooOld : EngineBackend;
}

/// <summary>One engine to try: its folder under <c>engine/</c> and the GPU index the load asks for (negative: the processor).</summary>
public sealed record EngineAttempt(string Folder, int Gpu, bool OnGpu);

/// <summary>
/// The order engines are tried in. The graphics card first when there is one, and the
/// processor always last, so a card that fails still leaves a transcript.
/// </summary>
public static class EngineChoice
{
    /// <summary>
    /// <paramref name="vulkanFailedBefore"/> skips the card: a Vulkan engine that failed
    /// once in this process fails again, and trying costs the user a long start.
    /// </summary>
    public static IReadOnlyList<EngineAttempt> Attempts(EngineBackend backend, bool vulkanFailedBefore)
    {
        ArgumentNullException.ThrowIfNull(backend);
        // A GPU index of -1 asks the load for the processor.
        EngineAttempt processor = new(EngineBackends.Cpu, -1, OnGpu: false);
        // Vulkan yields two attempts, the card at index 0 and then the processor. OsTooOld yields
        // none. Everything else is the processor alone.
        return backend switch
        {
            EngineBackend.Vulkan when !vulkanFailedBefore => [new EngineAttempt(EngineBackends.Vulkan, 0, OnGpu: true), processor],
            EngineBackend.OsTooOld => [],
            _ => [processor],
        };
    }
}
