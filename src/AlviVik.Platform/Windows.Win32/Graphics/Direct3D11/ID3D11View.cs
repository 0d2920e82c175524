using System;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace Windows.Win32.Graphics.Direct3D11;

[ComImport, Guid("839D1216-BB2E-412B-B7F4-A9DBEBE08ED1"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), SupportedOSPlatform("windows6.1")]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal interface ID3D11View : ID3D11DeviceChild
{
    [PreserveSig]
    new void GetDevice(out ID3D11Device ppDevice);

    unsafe new void GetPrivateData(Guid* guid, ref uint pDataSize, [Optional] void* pData);

    unsafe new void SetPrivateData(Guid* guid, uint DataSize, [Optional] void* pData);

    unsafe new void SetPrivateDataInterface(Guid* guid, [Optional, MarshalAs(UnmanagedType.IUnknown)] object pData);

    [PreserveSig]
    void GetResource(out ID3D11Resource ppResource);
}
