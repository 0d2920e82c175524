// Stand-in for the Windows interop that Microsoft.Windows.CsWin32 generates from the Win32
// metadata; the generator is not served here. Declares, in CsWin32's shape and namespaces,
// ntdll's RtlGetVersion and the structure it fills. On Windows it calls ntdll; elsewhere there
// is no Windows build to report, so it answers STATUS_NOT_SUPPORTED.

using global::System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Windows.Win32.System.SystemInformation;

namespace Windows.Win32.System.SystemInformation
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct OSVERSIONINFOW
    {
        internal uint dwOSVersionInfoSize;
        internal uint dwMajorVersion;
        internal uint dwMinorVersion;
        internal uint dwBuildNumber;
        internal uint dwPlatformId;
        internal __char_128 szCSDVersion;
    }
}

namespace Windows.Wdk
{
    internal static partial class PInvoke
    {
        private const int StatusNotSupported = unchecked((int)0xC00000BB);

        internal static NTSTATUS RtlGetVersion(ref OSVERSIONINFOW lpVersionInformation)
        {
            if (!OperatingSystem.IsWindows())
                return new NTSTATUS(StatusNotSupported);
            return NtdllRtlGetVersion(ref lpVersionInformation);
        }

        [DllImport("ntdll.dll", EntryPoint = "RtlGetVersion", ExactSpelling = true)]
        private static extern NTSTATUS NtdllRtlGetVersion(ref OSVERSIONINFOW lpVersionInformation);
    }
}
