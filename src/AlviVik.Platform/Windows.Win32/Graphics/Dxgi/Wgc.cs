using System;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;

namespace Windows.Win32.Graphics.Dxgi;

[ComImport, Guid("54EC77FA-1377-44E6-8C32-88FD5F44C84C"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal interface IDXGIDevice : IDXGIObject
{
    unsafe new void SetPrivateData(Guid* Name, uint DataSize, void* pData);

    unsafe new void SetPrivateDataInterface(Guid* Name, [Optional, MarshalAs(UnmanagedType.IUnknown)] object pUnknown);

    unsafe new void GetPrivateData(Guid* Name, ref uint pDataSize, void* pData);

    unsafe new void GetParent(Guid* riid, out void* ppParent);

    void GetAdapter(out IDXGIAdapter pAdapter);

    unsafe void CreateSurface(DXGI_SURFACE_DESC* pDesc, uint NumSurfaces, DXGI_USAGE Usage, [Optional] DXGI_SHARED_RESOURCE* pSharedResource, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] IDXGISurface[] ppSurface);

    unsafe void QueryResourceResidency([MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.IUnknown, SizeParamIndex = 2)] object[] ppResources, DXGI_RESIDENCY* pResidencyStatus, uint NumResources);

    void SetGPUThreadPriority(int Priority);

    void GetGPUThreadPriority(out int pPriority);
}

[ComImport, Guid("3D3E0379-F9DE-4D58-BB6C-18D62992F1A6"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal interface IDXGIDeviceSubObject : IDXGIObject
{
    unsafe new void SetPrivateData(Guid* Name, uint DataSize, void* pData);

    unsafe new void SetPrivateDataInterface(Guid* Name, [Optional, MarshalAs(UnmanagedType.IUnknown)] object pUnknown);

    unsafe new void GetPrivateData(Guid* Name, ref uint pDataSize, void* pData);

    unsafe new void GetParent(Guid* riid, out void* ppParent);

    unsafe void GetDevice(Guid* riid, out void* ppDevice);
}

[ComImport, Guid("AEC22FB8-76F3-4639-9BE0-28EB43A67A2E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal interface IDXGIObject
{
    unsafe void SetPrivateData(Guid* Name, uint DataSize, void* pData);

    unsafe void SetPrivateDataInterface(Guid* Name, [Optional, MarshalAs(UnmanagedType.IUnknown)] object pUnknown);

    unsafe void GetPrivateData(Guid* Name, ref uint pDataSize, void* pData);

    unsafe void GetParent(Guid* riid, out void* ppParent);
}

[ComImport, Guid("CAFCB56C-6AC3-4889-BF47-9E23BBD260EC"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal interface IDXGISurface : IDXGIDeviceSubObject
{
    unsafe new void SetPrivateData(Guid* Name, uint DataSize, void* pData);

    unsafe new void SetPrivateDataInterface(Guid* Name, [Optional, MarshalAs(UnmanagedType.IUnknown)] object pUnknown);

    unsafe new void GetPrivateData(Guid* Name, ref uint pDataSize, void* pData);

    unsafe new void GetParent(Guid* riid, out void* ppParent);

    unsafe new void GetDevice(Guid* riid, out void* ppDevice);

    DXGI_SURFACE_DESC GetDesc();

    unsafe void Map(DXGI_MAPPED_RECT* pLockedRect, DXGI_MAP_FLAGS MapFlags);

    void Unmap();
}

[Flags]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal enum DXGI_ENUM_MODES : uint
{
    DXGI_ENUM_MODES_INTERLACED = 1,
    DXGI_ENUM_MODES_SCALING = 2,
    DXGI_ENUM_MODES_STEREO = 4,
    DXGI_ENUM_MODES_DISABLED_STEREO = 8,
}

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct DXGI_FRAME_STATISTICS
{
    internal uint PresentCount;

    internal uint PresentRefreshCount;

    internal uint SyncRefreshCount;

    internal long SyncQPCTime;

    internal long SyncGPUTime;
}

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal unsafe struct DXGI_MAPPED_RECT
{
    internal int Pitch;

    internal byte* pBits;
}

[Flags]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal enum DXGI_MAP_FLAGS : uint
{
    DXGI_MAP_READ = 1,
    DXGI_MAP_WRITE = 2,
    DXGI_MAP_DISCARD = 4,
}

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct DXGI_OUTPUT_DESC
{
    internal __char_32 DeviceName;

    internal Windows.Win32.Foundation.RECT DesktopCoordinates;

    internal Windows.Win32.Foundation.BOOL AttachedToDesktop;

    internal Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_ROTATION Rotation;

    internal Windows.Win32.Graphics.Gdi.HMONITOR Monitor;
}

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal enum DXGI_RESIDENCY : int
{
    DXGI_RESIDENCY_FULLY_RESIDENT = 1,
    DXGI_RESIDENCY_RESIDENT_IN_SHARED_MEMORY = 2,
    DXGI_RESIDENCY_EVICTED_TO_DISK = 3,
}

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct DXGI_SHARED_RESOURCE
{
    internal Windows.Win32.Foundation.HANDLE Handle;
}

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct DXGI_SURFACE_DESC
{
    internal uint Width;

    internal uint Height;

    internal Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format;

    internal Windows.Win32.Graphics.Dxgi.Common.DXGI_SAMPLE_DESC SampleDesc;
}

[Flags]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal enum DXGI_USAGE : uint
{
    DXGI_USAGE_SHADER_INPUT = 0x10,
    DXGI_USAGE_RENDER_TARGET_OUTPUT = 0x20,
    DXGI_USAGE_BACK_BUFFER = 0x40,
    DXGI_USAGE_SHARED = 0x80,
    DXGI_USAGE_READ_ONLY = 0x100,
    DXGI_USAGE_DISCARD_ON_PRESENT = 0x200,
    DXGI_USAGE_UNORDERED_ACCESS = 0x400,
}
