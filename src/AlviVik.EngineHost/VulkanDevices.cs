namespace AlviVik.EngineHost;

internal sealed partial class VulkanDevices
{
    // ggml-vulkan's device count, description and memory functions, resolved by Open.
    private readonly nint count;
    private readonly nint description;
    private readonly nint memory;

    /// <summary>
    /// The constructor is private, so only Open makes an instance, with the three pointers it
    /// resolved.
    /// </summary>
    private VulkanDevices(nint count, nint description, nint memory)
    {
        this.count = count;
        this.description = description;
        this.memory = memory;
    }
}
