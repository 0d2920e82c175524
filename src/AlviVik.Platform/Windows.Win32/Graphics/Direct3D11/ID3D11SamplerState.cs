/*
 * Declares the Direct3D 11 sampler state COM interface: the inherited device-child members in
 * native order, then a getter that fills a sampler description.
 */
namespace Windows.Win32.Graphics.Direct3D11;

[global::System.Runtime.InteropServices.ComImport]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
[global::System.Runtime.InteropServices.Guid("DA6FEA51-564C-4487-9810-F0D0F9B4E3A5")]
[global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
[global::System.Runtime.Versioning.SupportedOSPlatform("windows6.1")]
internal interface ID3D11SamplerState : ID3D11DeviceChild
{
    /// <summary>
    /// Each inherited member is declared again with new because the runtime builds this interface's
    /// vtable only from what it lists. Dropping one would shift every later slot.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    new void GetDevice(out ID3D11Device? ppDevice);

    new unsafe void GetPrivateData(global::System.Guid* guid, ref uint pDataSize, [global::System.Runtime.InteropServices.Optional] void* pData);

    new unsafe void SetPrivateData(global::System.Guid* guid, uint DataSize, [global::System.Runtime.InteropServices.Optional] void* pData);

    new unsafe void SetPrivateDataInterface(global::System.Guid* guid, [global::System.Runtime.InteropServices.Optional, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object? pData);

    /// <summary>
    /// The struct lives in caller memory reached by the pointer, so it must not move during the
    /// call.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    new unsafe void GetDesc(global::Windows.Win32.Graphics.Direct3D11.D3D11_SAMPLER_DESC* pDesc);
}
