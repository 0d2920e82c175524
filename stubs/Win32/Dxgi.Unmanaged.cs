// Stand-in for the Windows interop that Microsoft.Windows.CsWin32 generates from the Win32
// metadata; the generator is not served here. The project's interop files hold only the friendly
// half of these *_unmanaged structs; this is the raw half, in CsWin32's shape: only the vtable
// calls that friendly half makes, and the IID it names. The slots are Windows' own.

using global::System.Runtime.CompilerServices;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Dxgi.Common;
using Windows.Win32.System.Com;

namespace Windows.Win32.Graphics.Dxgi
{
    internal unsafe partial struct IDXGIOutput_unmanaged
    {
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((IDXGIOutput_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void SetPrivateData(Guid* Name, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[3])((IDXGIOutput_unmanaged*)Unsafe.AsPointer(ref this), Name, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* Name, IUnknown* pUnknown)
        {
            ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[4])((IDXGIOutput_unmanaged*)Unsafe.AsPointer(ref this), Name, pUnknown).ThrowOnFailure();
        }

        internal void GetPrivateData(Guid* Name, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[5])((IDXGIOutput_unmanaged*)Unsafe.AsPointer(ref this), Name, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void GetParent(Guid* riid, void** ppParent)
        {
            ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[6])((IDXGIOutput_unmanaged*)Unsafe.AsPointer(ref this), riid, ppParent).ThrowOnFailure();
        }

        /// <summary>
        /// Several IDXGIOutput slots have no wrapper here, though Windows' interface has them all:
        /// GetDesc at slot 7, WaitForVBlank, TakeOwnership and ReleaseOwnership at slots 10 to 12,
        /// and SetDisplaySurface and GetDisplaySurfaceData at slots 16 and 17.
        /// </summary>
        internal void GetDisplayModeList(DXGI_FORMAT EnumFormat, DXGI_ENUM_MODES Flags, ref uint pNumModes, DXGI_MODE_DESC* pDesc)
        {
            fixed (uint* pNumModesLocal = &pNumModes)
            {
                ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, DXGI_FORMAT, DXGI_ENUM_MODES, uint*, DXGI_MODE_DESC*, HRESULT>)lpVtbl[8])((IDXGIOutput_unmanaged*)Unsafe.AsPointer(ref this), EnumFormat, Flags, pNumModesLocal, pDesc).ThrowOnFailure();
            }
        }

        internal void FindClosestMatchingMode(DXGI_MODE_DESC* pModeToMatch, DXGI_MODE_DESC* pClosestMatch, IUnknown* pConcernedDevice)
        {
            ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, DXGI_MODE_DESC*, DXGI_MODE_DESC*, IUnknown*, HRESULT>)lpVtbl[9])((IDXGIOutput_unmanaged*)Unsafe.AsPointer(ref this), pModeToMatch, pClosestMatch, pConcernedDevice).ThrowOnFailure();
        }

        internal void GetGammaControlCapabilities(DXGI_GAMMA_CONTROL_CAPABILITIES* pGammaCaps)
        {
            ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, DXGI_GAMMA_CONTROL_CAPABILITIES*, HRESULT>)lpVtbl[13])((IDXGIOutput_unmanaged*)Unsafe.AsPointer(ref this), pGammaCaps).ThrowOnFailure();
        }

        internal void SetGammaControl(DXGI_GAMMA_CONTROL* pArray)
        {
            ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, DXGI_GAMMA_CONTROL*, HRESULT>)lpVtbl[14])((IDXGIOutput_unmanaged*)Unsafe.AsPointer(ref this), pArray).ThrowOnFailure();
        }

        internal void GetGammaControl(DXGI_GAMMA_CONTROL* pArray)
        {
            ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, DXGI_GAMMA_CONTROL*, HRESULT>)lpVtbl[15])((IDXGIOutput_unmanaged*)Unsafe.AsPointer(ref this), pArray).ThrowOnFailure();
        }

        internal void GetFrameStatistics(DXGI_FRAME_STATISTICS* pStats)
        {
            ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, DXGI_FRAME_STATISTICS*, HRESULT>)lpVtbl[18])((IDXGIOutput_unmanaged*)Unsafe.AsPointer(ref this), pStats).ThrowOnFailure();
        }
    }

    internal unsafe partial struct IDXGISurface_unmanaged
    {
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<IDXGISurface_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((IDXGISurface_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void SetPrivateData(Guid* Name, uint DataSize, void* pData)
        {
            ((delegate* unmanaged[Stdcall]<IDXGISurface_unmanaged*, Guid*, uint, void*, HRESULT>)lpVtbl[3])((IDXGISurface_unmanaged*)Unsafe.AsPointer(ref this), Name, DataSize, pData).ThrowOnFailure();
        }

        internal void SetPrivateDataInterface(Guid* Name, IUnknown* pUnknown)
        {
            ((delegate* unmanaged[Stdcall]<IDXGISurface_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[4])((IDXGISurface_unmanaged*)Unsafe.AsPointer(ref this), Name, pUnknown).ThrowOnFailure();
        }

        internal void GetPrivateData(Guid* Name, ref uint pDataSize, void* pData)
        {
            fixed (uint* pDataSizeLocal = &pDataSize)
            {
                ((delegate* unmanaged[Stdcall]<IDXGISurface_unmanaged*, Guid*, uint*, void*, HRESULT>)lpVtbl[5])((IDXGISurface_unmanaged*)Unsafe.AsPointer(ref this), Name, pDataSizeLocal, pData).ThrowOnFailure();
            }
        }

        internal void GetParent(Guid* riid, void** ppParent)
        {
            ((delegate* unmanaged[Stdcall]<IDXGISurface_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[6])((IDXGISurface_unmanaged*)Unsafe.AsPointer(ref this), riid, ppParent).ThrowOnFailure();
        }

        internal void GetDevice(Guid* riid, void** ppDevice)
        {
            ((delegate* unmanaged[Stdcall]<IDXGISurface_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[7])((IDXGISurface_unmanaged*)Unsafe.AsPointer(ref this), riid, ppDevice).ThrowOnFailure();
        }

        /// <summary>
        /// Windows' IDXGISurface has GetDesc at slot 8 and Unmap at slot 10, and Unmap is the call
        /// it pairs with Map. Neither has a wrapper in this struct.
        /// </summary>
        internal void Map(DXGI_MAPPED_RECT* pLockedRect, DXGI_MAP_FLAGS MapFlags)
        {
            ((delegate* unmanaged[Stdcall]<IDXGISurface_unmanaged*, DXGI_MAPPED_RECT*, DXGI_MAP_FLAGS, HRESULT>)lpVtbl[9])((IDXGISurface_unmanaged*)Unsafe.AsPointer(ref this), pLockedRect, MapFlags).ThrowOnFailure();
        }
    }
}
