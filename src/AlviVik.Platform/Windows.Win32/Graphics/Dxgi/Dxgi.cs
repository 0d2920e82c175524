using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Dxgi.Common;
using Windows.Win32.Graphics.Gdi;
using Windows.Win32.System.Com;

namespace Windows.Win32.Graphics.Dxgi;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct DXGI_ADAPTER_DESC1
{
    internal __char_128 Description;

    internal uint VendorId;

    internal uint DeviceId;

    internal uint SubSysId;

    internal uint Revision;

    internal nuint DedicatedVideoMemory;

    internal nuint DedicatedSystemMemory;

    internal nuint SharedSystemMemory;

    internal LUID AdapterLuid;

    private DXGI_ADAPTER_FLAG _Flags;

    internal DXGI_ADAPTER_FLAG Flags
    {
        get
        {
            return this._Flags;
        }

        set
        {
            this._Flags = value;
        }
    }
}

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct DXGI_SWAP_CHAIN_DESC
{
    internal DXGI_MODE_DESC BufferDesc;

    internal DXGI_SAMPLE_DESC SampleDesc;

    internal DXGI_USAGE BufferUsage;

    internal uint BufferCount;

    internal HWND OutputWindow;

    internal BOOL Windowed;

    internal DXGI_SWAP_EFFECT SwapEffect;

    private DXGI_SWAP_CHAIN_FLAG _Flags;

    internal DXGI_SWAP_CHAIN_FLAG Flags
    {
        get
        {
            return this._Flags;
        }

        set
        {
            this._Flags = value;
        }
    }
}

/// <summary>
/// Also see <see href="https://learn.microsoft.com/windows/win32/api/dxgi/nn-dxgi-idxgioutput">IDXGIOutput</see>.
/// </summary>
[Guid("AE02EEDB-C735-4690-8D52-5A8DC20213AA")]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal unsafe partial struct IDXGIOutput_unmanaged : IComIID
{
    private void** lpVtbl;

    /// <inheritdoc cref="IUnknown_unmanaged.QueryInterface" />
    internal HRESULT QueryInterface<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicFields)] T>(out T ppvObject)
        where T : class
    {
        void* pv = null;
        try
        {
            Guid guid = ComOrWinRTObjectMarshaller.GetIID<T>();
            HRESULT result = QueryInterface(&guid, &pv);
            ppvObject = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)pv);
            return result;
        }
        finally
        {
            if (pv is not null)
            {
                Marshal.Release((nint)pv);
            }
        }
    }

    /// <inheritdoc cref="SetPrivateData" />
    internal void SetPrivateData(in Guid Name, ReadOnlySpan<byte> pData)
    {
        fixed (Guid* _Name = &Name)
        fixed (byte* _pData = &pData.GetPinnableReference())
            SetPrivateData(_Name, (uint)pData.Length, _pData);
    }

    /// <inheritdoc cref="SetPrivateDataInterface" />
    [OverloadResolutionPriority(1)]
    internal void SetPrivateDataInterface(in Guid Name, [Optional] IUnknown* pUnknown)
    {
        fixed (Guid* _Name = &Name)
            SetPrivateDataInterface(_Name, pUnknown);
    }

    /// <inheritdoc cref="GetPrivateData" />
    [OverloadResolutionPriority(1)]
    internal void GetPrivateData(in Guid Name, ref uint pDataSize, Span<byte> pData)
    {
        fixed (Guid* _Name = &Name)
        fixed (byte* _pData = &pData.GetPinnableReference())
            GetPrivateData(_Name, ref pDataSize, _pData);
    }

    /// <inheritdoc cref="GetParent" />
    internal void GetParent<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicFields)] T>(out T ppParent)
        where T : class
    {
        void* pv = null;
        try
        {
            Guid guid = ComOrWinRTObjectMarshaller.GetIID<T>();
            GetParent(&guid, &pv);
            ppParent = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)pv);
        }
        finally
        {
            if (pv is not null)
            {
                Marshal.Release((nint)pv);
            }
        }
    }

    /// <inheritdoc cref="GetDisplayModeList" />
    [OverloadResolutionPriority(1)]
    internal void GetDisplayModeList(DXGI_FORMAT EnumFormat, DXGI_ENUM_MODES Flags, ref uint pNumModes, [Optional] Span<DXGI_MODE_DESC> pDesc)
    {
        fixed (DXGI_MODE_DESC* _pDesc = &pDesc.GetPinnableReference())
            GetDisplayModeList(EnumFormat, Flags, ref pNumModes, _pDesc);
    }

    /// <inheritdoc cref="FindClosestMatchingMode" />
    [OverloadResolutionPriority(1)]
    internal void FindClosestMatchingMode(in DXGI_MODE_DESC pModeToMatch, out DXGI_MODE_DESC pClosestMatch, [Optional] IUnknown* pConcernedDevice)
    {
        fixed (DXGI_MODE_DESC* _pModeToMatch = &pModeToMatch)
        fixed (DXGI_MODE_DESC* _pClosestMatch = &pClosestMatch)
            FindClosestMatchingMode(_pModeToMatch, _pClosestMatch, pConcernedDevice);
    }

    /// <inheritdoc cref="GetGammaControlCapabilities" />
    [OverloadResolutionPriority(1)]
    internal void GetGammaControlCapabilities(out DXGI_GAMMA_CONTROL_CAPABILITIES pGammaCaps)
    {
        fixed (DXGI_GAMMA_CONTROL_CAPABILITIES* _pGammaCaps = &pGammaCaps)
            GetGammaControlCapabilities(_pGammaCaps);
    }

    /// <inheritdoc cref="SetGammaControl" />
    [OverloadResolutionPriority(1)]
    internal void SetGammaControl(in DXGI_GAMMA_CONTROL pArray)
    {
        fixed (DXGI_GAMMA_CONTROL* _pArray = &pArray)
            SetGammaControl(_pArray);
    }

    /// <inheritdoc cref="GetGammaControl" />
    [OverloadResolutionPriority(1)]
    internal void GetGammaControl(out DXGI_GAMMA_CONTROL pArray)
    {
        fixed (DXGI_GAMMA_CONTROL* _pArray = &pArray)
            GetGammaControl(_pArray);
    }

    /// <inheritdoc cref="GetFrameStatistics" />
    [OverloadResolutionPriority(1)]
    internal void GetFrameStatistics(out DXGI_FRAME_STATISTICS pStats)
    {
        fixed (DXGI_FRAME_STATISTICS* _pStats = &pStats)
            GetFrameStatistics(_pStats);
    }

    internal static readonly Guid IID_Guid = new Guid(0xAE02EEDB, 0xC735, 0x4690, 0x8D, 0x52, 0x5A, 0x8D, 0xC2, 0x02, 0x13, 0xAA);
}

/// <summary>
/// Also see <see href="https://learn.microsoft.com/windows/win32/api/dxgi/nn-dxgi-idxgisurface">IDXGISurface</see>.
/// </summary>
[Guid("CAFCB56C-6AC3-4889-BF47-9E23BBD260EC")]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal unsafe partial struct IDXGISurface_unmanaged : IComIID
{
    private void** lpVtbl;

    /// <inheritdoc cref="IUnknown_unmanaged.QueryInterface" />
    internal HRESULT QueryInterface<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicFields)] T>(out T ppvObject)
        where T : class
    {
        void* pv = null;
        try
        {
            Guid guid = ComOrWinRTObjectMarshaller.GetIID<T>();
            HRESULT result = QueryInterface(&guid, &pv);
            ppvObject = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)pv);
            return result;
        }
        finally
        {
            if (pv is not null)
            {
                Marshal.Release((nint)pv);
            }
        }
    }

    /// <inheritdoc cref="SetPrivateData" />
    internal void SetPrivateData(in Guid Name, ReadOnlySpan<byte> pData)
    {
        fixed (Guid* _Name = &Name)
        fixed (byte* _pData = &pData.GetPinnableReference())
            SetPrivateData(_Name, (uint)pData.Length, _pData);
    }

    /// <inheritdoc cref="SetPrivateDataInterface" />
    [OverloadResolutionPriority(1)]
    internal void SetPrivateDataInterface(in Guid Name, [Optional] IUnknown* pUnknown)
    {
        fixed (Guid* _Name = &Name)
            SetPrivateDataInterface(_Name, pUnknown);
    }

    /// <inheritdoc cref="GetPrivateData" />
    [OverloadResolutionPriority(1)]
    internal void GetPrivateData(in Guid Name, ref uint pDataSize, Span<byte> pData)
    {
        fixed (Guid* _Name = &Name)
        fixed (byte* _pData = &pData.GetPinnableReference())
            GetPrivateData(_Name, ref pDataSize, _pData);
    }

    /// <inheritdoc cref="GetParent" />
    internal void GetParent<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicFields)] T>(out T ppParent)
        where T : class
    {
        void* pv = null;
        try
        {
            Guid guid = ComOrWinRTObjectMarshaller.GetIID<T>();
            GetParent(&guid, &pv);
            ppParent = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)pv);
        }
        finally
        {
            if (pv is not null)
            {
                Marshal.Release((nint)pv);
            }
        }
    }

    /// <inheritdoc cref="GetDevice" />
    internal void GetDevice<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicFields)] T>(out T ppDevice)
        where T : class
    {
        void* pv = null;
        try
        {
            Guid guid = ComOrWinRTObjectMarshaller.GetIID<T>();
            GetDevice(&guid, &pv);
            ppDevice = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)pv);
        }
        finally
        {
            if (pv is not null)
            {
                Marshal.Release((nint)pv);
            }
        }
    }

    /// <inheritdoc cref="Map" />
    [OverloadResolutionPriority(1)]
    internal void Map(out DXGI_MAPPED_RECT pLockedRect, DXGI_MAP_FLAGS MapFlags)
    {
        fixed (DXGI_MAPPED_RECT* _pLockedRect = &pLockedRect)
            Map(_pLockedRect, MapFlags);
    }

    internal static readonly Guid IID_Guid = new Guid(0xCAFCB56C, 0x6AC3, 0x4889, 0xBF, 0x47, 0x9E, 0x23, 0xBB, 0xD2, 0x60, 0xEC);
}
