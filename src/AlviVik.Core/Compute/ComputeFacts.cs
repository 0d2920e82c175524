/*
 * Immutable records for an OS build number, GPU adapters with vendor ID and dedicated byte count,
 * and a Vulkan flag.
 */
namespace AlviVik.Core.Compute;

public sealed record GpuAdapter(string Name, uint VendorId, ulong DedicatedBytes);

public sealed record ComputeFacts(
    int OsBuild,
    IReadOnlyList<GpuAdapter> Adapters,
    bool VulkanLoader);
