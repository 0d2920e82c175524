using System;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace Windows.Win32.Graphics.Direct3D11;

[ComImport, Guid("A048285E-25A9-4527-BD93-D68B68C44254"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), SupportedOSPlatform("windows8.0")]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal interface ID3D11VideoProcessorOutputView : ID3D11View
{
    [PreserveSig]
    new void GetDevice(out ID3D11Device ppDevice);

    unsafe new void GetPrivateData(Guid* guid, ref uint pDataSize, [Optional] void* pData);

    unsafe new void SetPrivateData(Guid* guid, uint DataSize, [Optional] void* pData);

    unsafe new void SetPrivateDataInterface(Guid* guid, [Optional, MarshalAs(UnmanagedType.IUnknown)] object pData);

    [PreserveSig]
    new void GetResource(out ID3D11Resource ppResource);

    [PreserveSig]
    unsafe void GetDesc(D3D11_VIDEO_PROCESSOR_OUTPUT_VIEW_DESC* pDesc);
}
