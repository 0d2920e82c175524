using System.Runtime.InteropServices;
using Windows.Wdk;
using Windows.Win32.Foundation;
using Windows.Win32.System.SystemInformation;

namespace AlviVik.Platform;

/// <summary>Exact Windows build number via ntdll RtlGetVersion.</summary>
public static class WindowsVersion
{
    /// <summary>`10.0.26200` shape. Empty on the failure path.</summary>
    public static string Build()
    {
        // RtlGetVersion reads this size to know which struct version it was given, so it must be
        // set before the call.
        var osvi = new OSVERSIONINFOW
        {
            dwOSVersionInfoSize = (uint)Marshal.SizeOf<OSVERSIONINFOW>(),
        };
        NTSTATUS status = PInvoke.RtlGetVersion(ref osvi);
        return status.SeverityCode == NTSTATUS.Severity.Success
            ? $"{osvi.dwMajorVersion}.{osvi.dwMinorVersion}.{osvi.dwBuildNumber}"
            : string.Empty;
    }
}
