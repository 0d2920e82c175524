/*
 * Enumerates NVIDIA GPUs through the driver's NVML library and picks one device either by PCI bus
 * ID or by a discrete-GPU rule. Query starts NVML and walks each device index. For each device it
 * reads the PCI info, name, compute capability and memory into an NvDevice record, then shuts NVML
 * down in a finally block. FindByPciBusId and SelectDiscrete each call Query again, so every
 * lookup starts NVML afresh and reads current free memory. A missing library, a missing entry
 * point or a failed start gives an empty list instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace AlviVik.Platform;

/// <summary>One NVIDIA device as NVML sees it.</summary>
public sealed record NvDevice(
    int Index,
    string Name,
    int CcMajor,
    int CcMinor,
    ulong TotalBytes,
    ulong FreeBytes,
    string PciBusId);

/// <summary>
/// NVML enumerator (nvml.dll from the display driver, loaded at runtime — no SDK dependency).
/// </summary>
public static partial class NvmlGpu
{
    /// <summary>
    /// Sequential layout keeps Total, Free and Used in native order, because the native call writes
    /// into this struct through a pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    private unsafe struct NvmlMemory  // nvmlMemory_t (v1)
    {
        public ulong Total;
        public ulong Free;
        public ulong Used;
    }

    /// <summary>
    /// The field order and the fixed buffer sizes must match the native PCI struct, since it is
    /// written through a pointer; a size mismatch would move BusId to the wrong offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    private unsafe struct NvmlPci
    {
        public fixed byte BusIdLegacy[16];
        public uint Domain;
        public uint Bus;
        public uint Device;
        public uint PciDeviceId;
        public uint PciSubSystemId;
        public fixed byte BusId[32];  // char[32] ASCII
    }

    [LibraryImport("nvml.dll")]
    private static partial int nvmlInit_v2();

    [LibraryImport("nvml.dll")]
    private static partial int nvmlShutdown();

    [LibraryImport("nvml.dll")]
    private static partial int nvmlDeviceGetCount_v2(out uint count);

    [LibraryImport("nvml.dll")]
    private static partial int nvmlDeviceGetHandleByIndex_v2(uint index, out IntPtr device);

    [LibraryImport("nvml.dll")]
    private static partial int nvmlDeviceGetName(IntPtr device, IntPtr name, uint length);

    [LibraryImport("nvml.dll")]
    private static partial int nvmlDeviceGetCudaComputeCapability(IntPtr device, out int major,
                                                                  out int minor);

    [LibraryImport("nvml.dll")]
    private static unsafe partial int nvmlDeviceGetMemoryInfo(IntPtr device, NvmlMemory* memory);

    [LibraryImport("nvml.dll")]
    private static unsafe partial int nvmlDeviceGetPciInfo_v3(IntPtr device, NvmlPci* pci);

    private const int Success = 0;

    /// <summary>Every device NVML reports, or empty when NVML/the driver is unavailable.</summary>
    public static IReadOnlyList<NvDevice> Query()
    {
        var devices = new List<NvDevice>();
        int status;
        try
        {
            // The first call into nvml.dll is where a missing driver shows up as
            // DllNotFoundException or EntryPointNotFoundException, and both are caught.
            status = nvmlInit_v2();
        }
        catch (DllNotFoundException) { return devices; }
        catch (EntryPointNotFoundException) { return devices; }
        // A failed start returns before the try block, so nvmlShutdown is not called for it.
        if (status != Success) return devices;
        try
        {
            unsafe
            {
                // This return is inside the try block, so the finally block still shuts NVML down.
                if (nvmlDeviceGetCount_v2(out uint count) != Success) return devices;
                for (uint i = 0; i < count; i++)
                {
                    // Skipped indices leave gaps, so NvDevice.Index is the NVML ordinal and not
                    // the position in the list.
                    if (nvmlDeviceGetHandleByIndex_v2(i, out nint device) != Success) continue;

                    NvmlPci pci = default;
                    // The status is not checked; on failure pci stays zeroed and busId becomes an
                    // empty string.
                    nvmlDeviceGetPciInfo_v3(device, &pci);  // identity — preferred over the ordinal
                    string busId = Marshal.PtrToStringAnsi((nint)(&pci.BusId[0])) ?? string.Empty;

                    // NVML's name buffer is NVML_DEVICE_NAME_V2_BUFFER_SIZE = 96.
                    var nameBuf = new byte[96];
                    string name;
                    fixed (byte* np = nameBuf)
                    {
                        // If the call fails, the name falls back to the ordinal form, for example
                        // device-2 for index 2.
                        name = nvmlDeviceGetName(device, (nint)np, 96) == Success
                            ? Marshal.PtrToStringAnsi((nint)np) ?? $"device-{i}"
                            : $"device-{i}";
                    }

                    int ccMajor = 0, ccMinor = 0;
                    nvmlDeviceGetCudaComputeCapability(device, out ccMajor, out ccMinor);

                    NvmlMemory mem = default;
                    ulong total = 0, free = 0;
                    // Sizes are copied only on success; otherwise both stay 0, which
                    // SelectDiscrete treats as integrated.
                    if (nvmlDeviceGetMemoryInfo(device, &mem) == Success)
                    {
                        total = mem.Total;
                        free = mem.Free;
                    }

                    devices.Add(new NvDevice((int)i, name, ccMajor, ccMinor, total, free, busId));
                }
            }
        }
        finally
        {
            // Errors from shutdown are swallowed so they cannot replace the result or an exception
            // already in flight.
            try { nvmlShutdown(); } catch { }
        }
        return devices;
    }

    /// <summary>Case-insensitive PCI bus-ID match.</summary>
    public static NvDevice? FindByPciBusId(string pciBusId)
    {
        // A null or empty ID returns null without loading NVML.
        if (string.IsNullOrEmpty(pciBusId)) return null;
        foreach (var d in Query())
        {
            if (string.Equals(d.PciBusId, pciBusId, StringComparison.OrdinalIgnoreCase))
                return d;
        }
        return null;
    }

    /// <summary>
    /// The discrete NVIDIA device: named like RTX, CC>=5.0, with dedicated memory reported.
    /// Null when none qualifies.
    /// </summary>
    public static NvDevice? SelectDiscrete()
    {
        foreach (var d in Query())
        {
            bool isRtx = d.Name.Contains("RTX", StringComparison.OrdinalIgnoreCase);
            // The capability is packed into one number, so 8.6 becomes 86 and 5.0 becomes 50,
            // which makes this a check for 5.0 or higher.
            bool ccOk = (d.CcMajor * 10 + d.CcMinor) >= 50;
            bool integrated = d.TotalBytes == 0;  // unified memory reads 0 on these adapters
            // The first match in NVML order wins, so with two qualifying cards the lower index is
            // returned.
            if (isRtx && ccOk && !integrated) return d;
        }
        return null;
    }
}
