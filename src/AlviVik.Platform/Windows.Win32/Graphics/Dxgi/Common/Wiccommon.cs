using System.CodeDom.Compiler;

namespace Windows.Win32.Graphics.Dxgi.Common;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct DXGI_GAMMA_CONTROL
{
    internal DXGI_RGB Scale;

    internal DXGI_RGB Offset;

    internal __DXGI_RGB_1025 GammaCurve;
}

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct DXGI_GAMMA_CONTROL_CAPABILITIES
{
    internal Windows.Win32.Foundation.BOOL ScaleAndOffsetSupported;

    internal float MaxConvertedValue;

    internal float MinConvertedValue;

    internal uint NumGammaControlPoints;

    internal __float_1025 ControlPointPositions;
}

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct DXGI_MODE_DESC
{
    internal uint Width;

    internal uint Height;

    internal DXGI_RATIONAL RefreshRate;

    internal DXGI_FORMAT Format;

    internal DXGI_MODE_SCANLINE_ORDER ScanlineOrdering;

    internal DXGI_MODE_SCALING Scaling;
}
