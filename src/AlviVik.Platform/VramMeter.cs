using System.Runtime.InteropServices;

namespace AlviVik.Platform;

/// <summary>
/// One device's memory as NVML reports it (nvml.dll from the display driver, loaded at
/// runtime like <see cref="NvmlGpu"/>): what a process holds, what is in use, what is free.
/// NVML stays initialised while the meter is open.
/// </summary>
public sealed partial class VramMeter : IDisposable
{
    private const int Success = 0;
    private const int InsufficientSize = 7;
    /// <summary>
    /// A process entry holding this value carries no memory figure and is skipped.
    /// </summary>
    private const ulong NotAvailable = ulong.MaxValue;
    private const long MiB = 1024 * 1024;

    /// <summary>
    /// Field order and widths must match the native struct exactly, because NVML writes into it
    /// directly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct NvmlMemory  // nvmlMemory_t (v1)
    {
        public ulong Total;
        public ulong Free;
        public ulong Used;
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct NvmlProcessInfo  // nvmlProcessInfo_t (v2, which _v3 fills)
    {
        public uint Pid;
        public ulong UsedGpuMemory;
        public uint GpuInstanceId;
        public uint ComputeInstanceId;
    }

    [LibraryImport("nvml.dll")]
    private static partial int nvmlInit_v2();

    [LibraryImport("nvml.dll")]
    private static partial int nvmlShutdown();

    [LibraryImport("nvml.dll")]
    private static partial int nvmlDeviceGetHandleByIndex_v2(uint index, out nint device);

    [LibraryImport("nvml.dll")]
    private static unsafe partial int nvmlDeviceGetMemoryInfo(nint device, NvmlMemory* memory);

    [LibraryImport("nvml.dll")]
    private static unsafe partial int nvmlDeviceGetComputeRunningProcesses_v3(nint device, uint* count, NvmlProcessInfo* infos);

    [LibraryImport("nvml.dll")]
    private static unsafe partial int nvmlDeviceGetGraphicsRunningProcesses_v3(nint device, uint* count, NvmlProcessInfo* infos);

    private readonly nint device;
    private bool disposed;

    private VramMeter(nint device) => this.device = device;

    /// <summary>The meter for device <paramref name="gpu"/>; null for the processor (a negative index), or when NVML or the device is not there.</summary>
    public static VramMeter? Open(int gpu)
    {
        if (gpu < 0) return null;
        try
        {
            if (nvmlInit_v2() != Success) return null;
        }
        catch (DllNotFoundException) { return null; }
        catch (EntryPointNotFoundException) { return null; }
        if (nvmlDeviceGetHandleByIndex_v2((uint)gpu, out var device) == Success) return new VramMeter(device);
        // Balances the successful nvmlInit_v2, because no meter exists to shut NVML down later.
        nvmlShutdown();
        return null;
    }

    /// <summary>What process <paramref name="pid"/> holds, compute and graphics together; null when the driver does not say (as under WDDM).</summary>
    public long? ProcessUsedMiB(int pid)
    {
        var used = Processes(compute: true).Concat(Processes(compute: false))
            .Where(p => p.Pid == (uint)pid && p.UsedGpuMemory != NotAvailable)
            .Select(p => (long)(p.UsedGpuMemory / MiB))
            .ToList();
        return used.Count == 0 ? null : used.Sum();
    }

    public long? DeviceUsedMiB() => Memory() is { } m ? (long)(m.Used / MiB) : null;

    public long? DeviceFreeBytes() => Memory() is { } m ? (long)m.Free : null;

    public void Dispose()
    {
        if (disposed) return;
        // Set before nvmlShutdown, so a second Dispose does not shut down again.
        disposed = true;
        nvmlShutdown();
    }

    private unsafe NvmlMemory? Memory()
    {
        NvmlMemory memory;
        return nvmlDeviceGetMemoryInfo(device, &memory) == Success ? memory : null;
    }

    /// <summary>The device's processes of one kind: asked for the count first, then for that many.</summary>
    private unsafe NvmlProcessInfo[] Processes(bool compute)
    {
        uint count = 0;
        var status = compute
            ? nvmlDeviceGetComputeRunningProcesses_v3(device, &count, null)
            : nvmlDeviceGetGraphicsRunningProcesses_v3(device, &count, null);
        // With a null buffer, InsufficientSize plus a count is the only answer that means
        // processes exist. Any other status, or zero, gives none.
        if (status != InsufficientSize || count == 0) return [];
        var infos = new NvmlProcessInfo[count];
        fixed (NvmlProcessInfo* p = infos)
        {
            // If more processes started between the two calls, this call fails and the result is
            // empty.
            status = compute
                ? nvmlDeviceGetComputeRunningProcesses_v3(device, &count, p)
                : nvmlDeviceGetGraphicsRunningProcesses_v3(device, &count, p);
        }
        // count now holds how many entries were written, capped at the array length.
        return status == Success ? infos[..(int)Math.Min(count, (uint)infos.Length)] : [];
    }
}
