using System.Globalization;
using System.Runtime.InteropServices;
using AlviVik.Core.Compute;
using AlviVik.Platform;

namespace AlviVik.App.Recorder;

/// <summary>
/// Decides where the engine runs from what the machine reports: its Windows build, the
/// graphics cards the driver lists, and whether a Vulkan loader is installed. A machine
/// that reports no card runs on the processor.
/// </summary>
public static class ComputeProbe
{
    /// <summary>The first Windows 11 build; older Windows loads no engine.</summary>
    public const int Windows11Build = 22000;

    /// <summary>
    /// NVML only reports NVIDIA cards, so every adapter from it carries this vendor id.
    /// </summary>
    private const uint NvidiaVendorId = 0x10DE;

    public static EngineBackend Decide() => Decide(Facts());

    /// <summary>
    /// An <see cref="ComputeFacts.OsBuild"/> of 0 is a system that is not Windows: it has
    /// no build to be too old.
    /// </summary>
    internal static EngineBackend Decide(ComputeFacts facts)
    {
        ArgumentNullException.ThrowIfNull(facts);
        // A build of 0 passes this check, so non-Windows systems and unparsed builds go on to the
        // card check.
        if (facts.OsBuild is > 0 and < Windows11Build)
        {
            return new EngineBackend.OsTooOld();
        }

        // The card with the most memory of its own; shared-memory adapters are too slow to help.
        GpuAdapter? card = facts.Adapters.Where(a => a.DedicatedBytes > 0).MaxBy(a => a.DedicatedBytes);
        // MaxBy over no cards with dedicated memory gives null, which means the processor.
        if (card is null)
        {
            return new EngineBackend.Cpu("no compatible graphics card");
        }

        // Without a Vulkan loader, even a good card falls back to the processor. The reason names
        // that card.
        return facts.VulkanLoader
            ? new EngineBackend.Vulkan(card.Name)
            : new EngineBackend.Cpu("no Vulkan driver for " + card.Name);
    }

    /// <summary>What this machine reports.</summary>
    internal static ComputeFacts Facts()
    {
        int build = 0;
        if (OperatingSystem.IsWindows())
        {
            string[] parts = WindowsVersion.Build().Split('.');
            // A build string like 10.0.22631 gives 22631. Any other shape, or a non-numeric third
            // part, gives 0.
            build = parts.Length == 3 && int.TryParse(parts[2], NumberStyles.None, CultureInfo.InvariantCulture, out int b) ? b : 0;
        }

        List<GpuAdapter> adapters = NvmlGpu.Query().Select(d => new GpuAdapter(d.Name, NvidiaVendorId, d.TotalBytes)).ToList();

        // The loader is loaded only to learn that it exists, and is freed at once.
        bool vulkan = NativeLibrary.TryLoad(OperatingSystem.IsWindows() ? "vulkan-1.dll" : "libvulkan.so.1", out IntPtr loader);
        if (vulkan)
        {
            NativeLibrary.Free(loader);
        }

        return new ComputeFacts(build, adapters, vulkan);
    }
}
