using System;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace Windows.Win32.Graphics.Direct3D11;

[ComImport, Guid("31627037-53AB-4200-9061-05FAA9AB45F9"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), SupportedOSPlatform("windows8.0")]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal interface ID3D11VideoProcessorEnumerator : ID3D11DeviceChild
{
    [PreserveSig]
    new void GetDevice(out ID3D11Device ppDevice);

    unsafe new void GetPrivateData(Guid* guid, ref uint pDataSize, [Optional] void* pData);

    unsafe new void SetPrivateData(Guid* guid, uint DataSize, [Optional] void* pData);

    unsafe new void SetPrivateDataInterface(Guid* guid, [Optional, MarshalAs(UnmanagedType.IUnknown)] object pData);

    unsafe void GetVideoProcessorContentDesc(D3D11_VIDEO_PROCESSOR_CONTENT_DESC* pContentDesc);

    void CheckVideoProcessorFormat(Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format, out uint pFlags);

    unsafe void GetVideoProcessorCaps(D3D11_VIDEO_PROCESSOR_CAPS* pCaps);

    unsafe void GetVideoProcessorRateConversionCaps(uint TypeIndex, D3D11_VIDEO_PROCESSOR_RATE_CONVERSION_CAPS* pCaps);

    unsafe void GetVideoProcessorCustomRate(uint TypeIndex, uint CustomRateIndex, D3D11_VIDEO_PROCESSOR_CUSTOM_RATE* pRate);

    unsafe void GetVideoProcessorFilterRange(D3D11_VIDEO_PROCESSOR_FILTER Filter, D3D11_VIDEO_PROCESSOR_FILTER_RANGE* pRange);
}
