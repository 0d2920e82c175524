using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Dxgi.Common;
using static Windows.Win32.PInvoke;

namespace Windows.Win32.Graphics.Direct3D11;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct D3D11_SAMPLER_DESC
{
    internal D3D11_FILTER Filter;
    internal D3D11_TEXTURE_ADDRESS_MODE AddressU;
    internal D3D11_TEXTURE_ADDRESS_MODE AddressV;
    internal D3D11_TEXTURE_ADDRESS_MODE AddressW;
    internal float MipLODBias;
    internal uint MaxAnisotropy;
    internal D3D11_COMPARISON_FUNC ComparisonFunc;
    internal __float_4 BorderColor;
    internal float MinLOD;
    internal float MaxLOD;
}
