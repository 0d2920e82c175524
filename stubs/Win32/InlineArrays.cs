// Stand-in for the Windows interop that Microsoft.Windows.CsWin32 generates from the Win32
// metadata; the generator is not served here. Declares, in CsWin32's shape and namespace, only
// what the project's interop files use: the fixed-length arrays that native structs embed.

using global::System.Runtime.CompilerServices;
using global::System.Runtime.InteropServices;

namespace Windows.Win32
{
    [InlineArray(16)]
    internal struct __byte_16
    {
        internal byte _0;
    }

    [InlineArray(32)]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct __char_32
    {
        internal char _0;
    }

    [InlineArray(128)]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct __char_128
    {
        internal char _0;
    }

    [InlineArray(4)]
    internal struct __float_4
    {
        internal float _0;
    }

    [InlineArray(1025)]
    internal struct __float_1025
    {
        internal float _0;
    }

    [InlineArray(1025)]
    internal struct __DXGI_RGB_1025
    {
        internal global::Windows.Win32.Graphics.Dxgi.Common.DXGI_RGB _0;
    }
}
