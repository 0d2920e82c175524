namespace AlviVik.Engine;

/// <summary>The backends the engine can run its models on.</summary>
public static class EngineBackends
{
    /// <summary>
    /// Being const, these values are compiled into each caller, so changing one means rebuilding
    /// the callers.
    /// </summary>
    public const string Vulkan = "vulkan";
    public const string Cpu = "cpu";
    public const string Cuda = "cuda";
}
