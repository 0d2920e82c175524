// Stand-in for the Windows interop that Microsoft.Windows.CsWin32 generates from the Win32
// metadata; the generator is not served here. Declares, in CsWin32's shape and namespaces, only
// the DXGI types, members and values the project's interop files use.

namespace Windows.Win32.Graphics.Dxgi
{
    internal enum DXGI_ADAPTER_FLAG : uint
    {
    }

    internal enum DXGI_SWAP_CHAIN_FLAG
    {
    }

    internal enum DXGI_SWAP_EFFECT
    {
    }

    internal struct DXGI_ADAPTER_DESC
    {
    }
}

namespace Windows.Win32.Graphics.Dxgi.Common
{
    internal enum DXGI_FORMAT : uint
    {
    }

    internal enum DXGI_MODE_ROTATION
    {
    }

    internal enum DXGI_MODE_SCALING
    {
    }

    internal enum DXGI_MODE_SCANLINE_ORDER
    {
    }

    internal struct DXGI_RATIONAL
    {
    }

    internal struct DXGI_RGB
    {
    }

    internal struct DXGI_SAMPLE_DESC
    {
        internal uint Count;
        internal uint Quality;
    }
}
