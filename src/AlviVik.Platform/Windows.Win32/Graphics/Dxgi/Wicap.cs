using System;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;

namespace Windows.Win32.Graphics.Dxgi;

[ComImport, Guid("2411E7E1-12AC-4CCF-BD14-9798E8534DC0"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal interface IDXGIAdapter : IDXGIObject
{
    unsafe new void SetPrivateData(Guid* Name, uint DataSize, void* pData);

    unsafe new void SetPrivateDataInterface(Guid* Name, [Optional, MarshalAs(UnmanagedType.IUnknown)] object pUnknown);

    unsafe new void GetPrivateData(Guid* Name, ref uint pDataSize, void* pData);

    unsafe new void GetParent(Guid* riid, out void* ppParent);

    [PreserveSig]
    Windows.Win32.Foundation.HRESULT EnumOutputs(uint Output, out IDXGIOutput ppOutput);

    DXGI_ADAPTER_DESC GetDesc();

    unsafe void CheckInterfaceSupport(Guid* InterfaceName, out long pUMDVersion);
}

[ComImport, Guid("AE02EEDB-C735-4690-8D52-5A8DC20213AA"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal interface IDXGIOutput : IDXGIObject
{
    unsafe new void SetPrivateData(Guid* Name, uint DataSize, void* pData);

    unsafe new void SetPrivateDataInterface(Guid* Name, [Optional, MarshalAs(UnmanagedType.IUnknown)] object pUnknown);

    unsafe new void GetPrivateData(Guid* Name, ref uint pDataSize, void* pData);

    unsafe new void GetParent(Guid* riid, out void* ppParent);

    DXGI_OUTPUT_DESC GetDesc();

    unsafe void GetDisplayModeList(Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT EnumFormat, DXGI_ENUM_MODES Flags, ref uint pNumModes, [Optional] Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC* pDesc);

    unsafe void FindClosestMatchingMode(Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC* pModeToMatch, Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC* pClosestMatch, [Optional, MarshalAs(UnmanagedType.IUnknown)] object pConcernedDevice);

    void WaitForVBlank();

    void TakeOwnership([MarshalAs(UnmanagedType.IUnknown)] object pDevice, Windows.Win32.Foundation.BOOL Exclusive);

    [PreserveSig]
    void ReleaseOwnership();

    unsafe void GetGammaControlCapabilities(Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL_CAPABILITIES* pGammaCaps);

    unsafe void SetGammaControl(Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL* pArray);

    unsafe void GetGammaControl(Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL* pArray);

    void SetDisplaySurface(IDXGISurface pScanoutSurface);

    void GetDisplaySurfaceData(IDXGISurface pDestination);

    unsafe void GetFrameStatistics(DXGI_FRAME_STATISTICS* pStats);
}
