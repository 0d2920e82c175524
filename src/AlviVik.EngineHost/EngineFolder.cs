using System.Runtime.InteropServices;

namespace AlviVik.EngineHost;

/// The engine folder, as data. Pure: no native loading, no I/O beyond listing the folder. The backend is whichever
/// ggml-{X}.dll is PRESENT: Vulkan when ggml-vulkan.dll is there, CUDA when ggml-cuda.dll is, CPU otherwise.
internal static class EngineFolder
{
    public const string VulkanDll = "ggml-vulkan.dll";
    public const string CudaDll = "ggml-cuda.dll";

    /// A function of what is present and what was asked for: a negative GPU index requests the CPU.
    public static string Backend(IEnumerable<string> files, int gpu)
    {
        ArgumentNullException.ThrowIfNull(files);

        // A negative index gives "cpu" without looking at the files at all.
        if (gpu < 0)
            return "cpu";

        // EnumerateFiles yields full paths, so only the file name is compared, ignoring case.
        var names = files.Select(Path.GetFileName).ToHashSet(StringComparer.OrdinalIgnoreCase);
        // Vulkan is checked before CUDA, so a folder holding both DLLs reports "vulkan".
        if (names.Contains(VulkanDll)) return "vulkan";
        if (names.Contains(CudaDll)) return "cuda";
        return "cpu";
    }

    public static string Backend(string engineDir, int gpu)
        => Backend(Directory.Exists(engineDir) ? Directory.EnumerateFiles(engineDir, "*.dll") : Array.Empty<string>(), gpu);
}

/// The machine's own account of which Vulkan devices it can run on: loads ggml-vulkan.dll from the engine folder and
/// resolves its device count, description and memory exports.
internal sealed partial class VulkanDevices
{
    private const int DescriptionBytes = 256;

    public static VulkanDevices? Open(string engineDir)
    {
        var path = Path.Combine(Path.GetFullPath(engineDir), EngineFolder.VulkanDll);
        if (!File.Exists(path) || !NativeLibrary.TryLoad(path, out var handle))
            return null;

        // All three exports are required; if any is absent, Open returns null.
        if (!NativeLibrary.TryGetExport(handle, "ggml_backend_vk_get_device_count", out var count)
            || !NativeLibrary.TryGetExport(handle, "ggml_backend_vk_get_device_description", out var description)
            || !NativeLibrary.TryGetExport(handle, "ggml_backend_vk_get_device_memory", out var memory))
            return null;

        return new VulkanDevices(count, description, memory);
    }
}
