/*
 * Describes a two-dimensional Direct3D 11 texture, including its multisample settings. The three
 * flag words are held as raw uint fields and converted to and from their enum types by unchecked
 * casts in the properties.
 */
using Windows.Win32.Graphics.Dxgi.Common;

namespace Windows.Win32.Graphics.Direct3D11;

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct D3D11_TEXTURE2D_DESC
{
    internal uint Width;
    internal uint Height;
    internal uint MipLevels;
    internal uint ArraySize;
    internal DXGI_FORMAT Format;
    /// <summary>
    /// Embedded by value, so its fields sit inline between Format and Usage in the native layout.
    /// </summary>
    internal DXGI_SAMPLE_DESC SampleDesc;
    internal D3D11_USAGE Usage;
    private uint _BindFlags;
    private uint _CPUAccessFlags;
    private uint _MiscFlags;

    internal D3D11_BIND_FLAG BindFlags
    {
        get => (D3D11_BIND_FLAG)_BindFlags;
        set => _BindFlags = (uint)value;
    }

    internal D3D11_CPU_ACCESS_FLAG CPUAccessFlags
    {
        get => (D3D11_CPU_ACCESS_FLAG)_CPUAccessFlags;
        set => _CPUAccessFlags = (uint)value;
    }

    internal D3D11_RESOURCE_MISC_FLAG MiscFlags
    {
        get => (D3D11_RESOURCE_MISC_FLAG)_MiscFlags;
        set => _MiscFlags = (uint)value;
    }
}
