// Stand-in for the Windows interop that Microsoft.Windows.CsWin32 generates from the Win32
// metadata; the generator is not served here. The project's interop files hold only the friendly
// half of these *_unmanaged structs; this is the raw half, in CsWin32's shape: only the vtable
// calls that friendly half makes, and the IID it names. The slots are Windows' own.

using global::System.Runtime.CompilerServices;
using Windows.Win32.Foundation;
using Windows.Win32.System.Com;
using Windows.Win32.System.Com.StructuredStorage;

namespace Windows.Win32.Media.MediaFoundation
{
    internal unsafe partial struct IMFAttributes_unmanaged
    {
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetItem(Guid* guidKey, ref PROPVARIANT_unmanaged pValue)
        {
            fixed (PROPVARIANT_unmanaged* pValueLocal = &pValue)
            {
                ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, PROPVARIANT_unmanaged*, HRESULT>)lpVtbl[3])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey, pValueLocal).ThrowOnFailure();
            }
        }

        internal void GetItemType(Guid* guidKey, MF_ATTRIBUTE_TYPE* pType)
        {
            ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, MF_ATTRIBUTE_TYPE*, HRESULT>)lpVtbl[4])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey, pType).ThrowOnFailure();
        }

        internal void CompareItem(Guid* guidKey, in PROPVARIANT_unmanaged Value, BOOL* pbResult)
        {
            fixed (PROPVARIANT_unmanaged* ValueLocal = &Value)
            {
                ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, PROPVARIANT_unmanaged*, BOOL*, HRESULT>)lpVtbl[5])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey, ValueLocal, pbResult).ThrowOnFailure();
            }
        }

        internal void Compare(IMFAttributes_unmanaged* pTheirs, MF_ATTRIBUTES_MATCH_TYPE MatchType, BOOL* pbResult)
        {
            ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, IMFAttributes_unmanaged*, MF_ATTRIBUTES_MATCH_TYPE, BOOL*, HRESULT>)lpVtbl[6])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), pTheirs, MatchType, pbResult).ThrowOnFailure();
        }

        internal void GetUINT32(Guid* guidKey, out uint punValue)
        {
            fixed (uint* punValueLocal = &punValue)
            {
                ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, uint*, HRESULT>)lpVtbl[7])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey, punValueLocal).ThrowOnFailure();
            }
        }

        internal void GetUINT64(Guid* guidKey, out ulong punValue)
        {
            fixed (ulong* punValueLocal = &punValue)
            {
                ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, ulong*, HRESULT>)lpVtbl[8])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey, punValueLocal).ThrowOnFailure();
            }
        }

        internal void GetDouble(Guid* guidKey, out double pfValue)
        {
            fixed (double* pfValueLocal = &pfValue)
            {
                ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, double*, HRESULT>)lpVtbl[9])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey, pfValueLocal).ThrowOnFailure();
            }
        }

        internal void GetGUID(Guid* guidKey, Guid* pguidValue)
        {
            ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, Guid*, HRESULT>)lpVtbl[10])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey, pguidValue).ThrowOnFailure();
        }

        internal void GetStringLength(Guid* guidKey, out uint pcchLength)
        {
            fixed (uint* pcchLengthLocal = &pcchLength)
            {
                ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, uint*, HRESULT>)lpVtbl[11])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey, pcchLengthLocal).ThrowOnFailure();
            }
        }

        internal void GetString(Guid* guidKey, PWSTR pwszValue, uint cchBufSize, uint* pcchLength)
        {
            ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, PWSTR, uint, uint*, HRESULT>)lpVtbl[12])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey, pwszValue, cchBufSize, pcchLength).ThrowOnFailure();
        }

        internal void GetAllocatedString(Guid* guidKey, PWSTR* ppwszValue, out uint pcchLength)
        {
            fixed (uint* pcchLengthLocal = &pcchLength)
            {
                ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, PWSTR*, uint*, HRESULT>)lpVtbl[13])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey, ppwszValue, pcchLengthLocal).ThrowOnFailure();
            }
        }

        internal void GetBlobSize(Guid* guidKey, out uint pcbBlobSize)
        {
            fixed (uint* pcbBlobSizeLocal = &pcbBlobSize)
            {
                ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, uint*, HRESULT>)lpVtbl[14])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey, pcbBlobSizeLocal).ThrowOnFailure();
            }
        }

        internal void GetBlob(Guid* guidKey, out byte pBuf, uint cbBufSize, uint* pcbBlobSize)
        {
            fixed (byte* pBufLocal = &pBuf)
            {
                ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, byte*, uint, uint*, HRESULT>)lpVtbl[15])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey, pBufLocal, cbBufSize, pcbBlobSize).ThrowOnFailure();
            }
        }

        internal void GetAllocatedBlob(Guid* guidKey, byte** ppBuf, out uint pcbSize)
        {
            fixed (uint* pcbSizeLocal = &pcbSize)
            {
                ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, byte**, uint*, HRESULT>)lpVtbl[16])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey, ppBuf, pcbSizeLocal).ThrowOnFailure();
            }
        }

        internal void GetUnknown(Guid* guidKey, Guid* riid, void** ppv)
        {
            ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, Guid*, void**, HRESULT>)lpVtbl[17])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey, riid, ppv).ThrowOnFailure();
        }

        internal void SetItem(Guid* guidKey, in PROPVARIANT_unmanaged Value)
        {
            fixed (PROPVARIANT_unmanaged* ValueLocal = &Value)
            {
                ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, PROPVARIANT_unmanaged*, HRESULT>)lpVtbl[18])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey, ValueLocal).ThrowOnFailure();
            }
        }

        internal void DeleteItem(Guid* guidKey)
        {
            ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, HRESULT>)lpVtbl[19])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey).ThrowOnFailure();
        }

        /// <summary>
        /// Slot 20 holds DeleteAllItems in Windows' IMFAttributes. It is skipped here, and no
        /// wrapper calls it.
        /// </summary>
        internal void SetUINT32(Guid* guidKey, uint unValue)
        {
            ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, uint, HRESULT>)lpVtbl[21])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey, unValue).ThrowOnFailure();
        }

        internal void SetUINT64(Guid* guidKey, ulong unValue)
        {
            ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, ulong, HRESULT>)lpVtbl[22])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey, unValue).ThrowOnFailure();
        }

        internal void SetDouble(Guid* guidKey, double fValue)
        {
            ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, double, HRESULT>)lpVtbl[23])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey, fValue).ThrowOnFailure();
        }

        internal void SetGUID(Guid* guidKey, Guid* guidValue)
        {
            ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, Guid*, HRESULT>)lpVtbl[24])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey, guidValue).ThrowOnFailure();
        }

        internal void SetString(Guid* guidKey, PCWSTR wszValue)
        {
            ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, PCWSTR, HRESULT>)lpVtbl[25])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey, wszValue).ThrowOnFailure();
        }

        internal void SetBlob(Guid* guidKey, in byte pBuf, uint cbBufSize)
        {
            fixed (byte* pBufLocal = &pBuf)
            {
                ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, byte*, uint, HRESULT>)lpVtbl[26])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey, pBufLocal, cbBufSize).ThrowOnFailure();
            }
        }

        internal void SetUnknown(Guid* guidKey, IUnknown* pUnknown)
        {
            ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[27])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), guidKey, pUnknown).ThrowOnFailure();
        }

        /// <summary>
        /// Windows' IMFAttributes has LockStore, UnlockStore and GetCount at slots 28 to 30 and
        /// CopyAllItems at slot 32, and none of them has a wrapper here. Without GetCount, this
        /// struct cannot read the item count that bounds unIndex.
        /// </summary>
        internal void GetItemByIndex(uint unIndex, Guid* pguidKey, ref PROPVARIANT_unmanaged pValue)
        {
            fixed (PROPVARIANT_unmanaged* pValueLocal = &pValue)
            {
                ((delegate* unmanaged[Stdcall]<IMFAttributes_unmanaged*, uint, Guid*, PROPVARIANT_unmanaged*, HRESULT>)lpVtbl[31])((IMFAttributes_unmanaged*)Unsafe.AsPointer(ref this), unIndex, pguidKey, pValueLocal).ThrowOnFailure();
            }
        }
    }

    internal unsafe partial struct IMFMediaBuffer_unmanaged
    {
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<IMFMediaBuffer_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((IMFMediaBuffer_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        /// <summary>
        /// Only Lock is wrapped here. Windows' IMFMediaBuffer follows it with Unlock,
        /// GetCurrentLength, SetCurrentLength and GetMaxLength in slots 4 to 7, and this struct
        /// calls none of them.
        /// </summary>
        internal void Lock(byte** ppbBuffer, uint* pcbMaxLength, uint* pcbCurrentLength)
        {
            ((delegate* unmanaged[Stdcall]<IMFMediaBuffer_unmanaged*, byte**, uint*, uint*, HRESULT>)lpVtbl[3])((IMFMediaBuffer_unmanaged*)Unsafe.AsPointer(ref this), ppbBuffer, pcbMaxLength, pcbCurrentLength).ThrowOnFailure();
        }
    }

    internal unsafe partial struct IMFSample_unmanaged
    {
        static ref readonly Guid IComIID.Guid => ref IID_Guid;

        internal HRESULT QueryInterface(Guid* riid, void** ppvObject)
        {
            return ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, void**, HRESULT>)lpVtbl[0])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), riid, ppvObject);
        }

        internal void GetItem(Guid* guidKey, ref PROPVARIANT_unmanaged pValue)
        {
            fixed (PROPVARIANT_unmanaged* pValueLocal = &pValue)
            {
                ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, PROPVARIANT_unmanaged*, HRESULT>)lpVtbl[3])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey, pValueLocal).ThrowOnFailure();
            }
        }

        internal void GetItemType(Guid* guidKey, MF_ATTRIBUTE_TYPE* pType)
        {
            ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, MF_ATTRIBUTE_TYPE*, HRESULT>)lpVtbl[4])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey, pType).ThrowOnFailure();
        }

        internal void CompareItem(Guid* guidKey, in PROPVARIANT_unmanaged Value, BOOL* pbResult)
        {
            fixed (PROPVARIANT_unmanaged* ValueLocal = &Value)
            {
                ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, PROPVARIANT_unmanaged*, BOOL*, HRESULT>)lpVtbl[5])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey, ValueLocal, pbResult).ThrowOnFailure();
            }
        }

        internal void Compare(IMFAttributes_unmanaged* pTheirs, MF_ATTRIBUTES_MATCH_TYPE MatchType, BOOL* pbResult)
        {
            ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, IMFAttributes_unmanaged*, MF_ATTRIBUTES_MATCH_TYPE, BOOL*, HRESULT>)lpVtbl[6])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), pTheirs, MatchType, pbResult).ThrowOnFailure();
        }

        internal void GetUINT32(Guid* guidKey, out uint punValue)
        {
            fixed (uint* punValueLocal = &punValue)
            {
                ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, uint*, HRESULT>)lpVtbl[7])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey, punValueLocal).ThrowOnFailure();
            }
        }

        internal void GetUINT64(Guid* guidKey, out ulong punValue)
        {
            fixed (ulong* punValueLocal = &punValue)
            {
                ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, ulong*, HRESULT>)lpVtbl[8])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey, punValueLocal).ThrowOnFailure();
            }
        }

        internal void GetDouble(Guid* guidKey, out double pfValue)
        {
            fixed (double* pfValueLocal = &pfValue)
            {
                ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, double*, HRESULT>)lpVtbl[9])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey, pfValueLocal).ThrowOnFailure();
            }
        }

        internal void GetGUID(Guid* guidKey, Guid* pguidValue)
        {
            ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, Guid*, HRESULT>)lpVtbl[10])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey, pguidValue).ThrowOnFailure();
        }

        internal void GetStringLength(Guid* guidKey, out uint pcchLength)
        {
            fixed (uint* pcchLengthLocal = &pcchLength)
            {
                ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, uint*, HRESULT>)lpVtbl[11])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey, pcchLengthLocal).ThrowOnFailure();
            }
        }

        internal void GetString(Guid* guidKey, PWSTR pwszValue, uint cchBufSize, uint* pcchLength)
        {
            ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, PWSTR, uint, uint*, HRESULT>)lpVtbl[12])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey, pwszValue, cchBufSize, pcchLength).ThrowOnFailure();
        }

        internal void GetAllocatedString(Guid* guidKey, PWSTR* ppwszValue, out uint pcchLength)
        {
            fixed (uint* pcchLengthLocal = &pcchLength)
            {
                ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, PWSTR*, uint*, HRESULT>)lpVtbl[13])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey, ppwszValue, pcchLengthLocal).ThrowOnFailure();
            }
        }

        internal void GetBlobSize(Guid* guidKey, out uint pcbBlobSize)
        {
            fixed (uint* pcbBlobSizeLocal = &pcbBlobSize)
            {
                ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, uint*, HRESULT>)lpVtbl[14])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey, pcbBlobSizeLocal).ThrowOnFailure();
            }
        }

        internal void GetBlob(Guid* guidKey, out byte pBuf, uint cbBufSize, uint* pcbBlobSize)
        {
            fixed (byte* pBufLocal = &pBuf)
            {
                ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, byte*, uint, uint*, HRESULT>)lpVtbl[15])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey, pBufLocal, cbBufSize, pcbBlobSize).ThrowOnFailure();
            }
        }

        internal void GetAllocatedBlob(Guid* guidKey, byte** ppBuf, out uint pcbSize)
        {
            fixed (uint* pcbSizeLocal = &pcbSize)
            {
                ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, byte**, uint*, HRESULT>)lpVtbl[16])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey, ppBuf, pcbSizeLocal).ThrowOnFailure();
            }
        }

        internal void GetUnknown(Guid* guidKey, Guid* riid, void** ppv)
        {
            ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, Guid*, void**, HRESULT>)lpVtbl[17])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey, riid, ppv).ThrowOnFailure();
        }

        internal void SetItem(Guid* guidKey, in PROPVARIANT_unmanaged Value)
        {
            fixed (PROPVARIANT_unmanaged* ValueLocal = &Value)
            {
                ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, PROPVARIANT_unmanaged*, HRESULT>)lpVtbl[18])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey, ValueLocal).ThrowOnFailure();
            }
        }

        internal void DeleteItem(Guid* guidKey)
        {
            ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, HRESULT>)lpVtbl[19])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey).ThrowOnFailure();
        }

        /// <summary>
        /// As in IMFAttributes_unmanaged, slot 20 (DeleteAllItems) is skipped here.
        /// </summary>
        internal void SetUINT32(Guid* guidKey, uint unValue)
        {
            ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, uint, HRESULT>)lpVtbl[21])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey, unValue).ThrowOnFailure();
        }

        internal void SetUINT64(Guid* guidKey, ulong unValue)
        {
            ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, ulong, HRESULT>)lpVtbl[22])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey, unValue).ThrowOnFailure();
        }

        internal void SetDouble(Guid* guidKey, double fValue)
        {
            ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, double, HRESULT>)lpVtbl[23])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey, fValue).ThrowOnFailure();
        }

        internal void SetGUID(Guid* guidKey, Guid* guidValue)
        {
            ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, Guid*, HRESULT>)lpVtbl[24])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey, guidValue).ThrowOnFailure();
        }

        internal void SetString(Guid* guidKey, PCWSTR wszValue)
        {
            ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, PCWSTR, HRESULT>)lpVtbl[25])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey, wszValue).ThrowOnFailure();
        }

        internal void SetBlob(Guid* guidKey, in byte pBuf, uint cbBufSize)
        {
            fixed (byte* pBufLocal = &pBuf)
            {
                ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, byte*, uint, HRESULT>)lpVtbl[26])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey, pBufLocal, cbBufSize).ThrowOnFailure();
            }
        }

        internal void SetUnknown(Guid* guidKey, IUnknown* pUnknown)
        {
            ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, Guid*, IUnknown*, HRESULT>)lpVtbl[27])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), guidKey, pUnknown).ThrowOnFailure();
        }

        /// <summary>
        /// Windows' IMFSample keeps the IMFAttributes layout in slots 0 to 32 and adds its own
        /// methods from slot 33 on. These cover sample flags, time, duration and buffers, such as
        /// GetBufferCount, GetBufferByIndex, ConvertToContiguousBuffer and AddBuffer. This struct
        /// wraps none of them, and it also leaves out LockStore, UnlockStore, GetCount and
        /// CopyAllItems.
        /// </summary>
        internal void GetItemByIndex(uint unIndex, Guid* pguidKey, ref PROPVARIANT_unmanaged pValue)
        {
            fixed (PROPVARIANT_unmanaged* pValueLocal = &pValue)
            {
                ((delegate* unmanaged[Stdcall]<IMFSample_unmanaged*, uint, Guid*, PROPVARIANT_unmanaged*, HRESULT>)lpVtbl[31])((IMFSample_unmanaged*)Unsafe.AsPointer(ref this), unIndex, pguidKey, pValueLocal).ThrowOnFailure();
            }
        }
    }
}
