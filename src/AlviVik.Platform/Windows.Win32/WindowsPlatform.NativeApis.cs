/*
 * Extension methods over DXGI and Media Foundation COM interfaces that let callers pass managed
 * values (in and out structs, spans, arrays, strings, SafeHandles, generic interface types) where
 * the underlying interface methods take pointers, element counts, raw handles or an interface ID
 * with an untyped result. Each method adapts its arguments and makes a single call, and no state
 * is shared between calls. Three patterns recur. Arguments are pinned with fixed so their
 * addresses stay valid for the call. Interface results are looked up by T's IID, converted to
 * managed objects, and their raw reference is released in a finally block. SafeHandles have their
 * reference count raised around the native call.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;

namespace Windows.Win32;

/// <summary>
/// Helpers for IDXGIObject covering private data keyed by Guid and lookup of the parent object as a
/// caller-chosen interface type.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal static class Graphics_Dxgi_IDXGIObject_Extensions
{
    /// <summary>
    /// Both the Guid and the span are pinned so their addresses can go to the native method, and
    /// the byte count is the span's length cast to uint. An empty span pins to a null pointer and
    /// sends size 0. OverloadResolutionPriority(1) makes the compiler prefer this overload when a
    /// call fits it and an equal lower-priority overload.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void SetPrivateData(this Windows.Win32.Graphics.Dxgi.IDXGIObject @this, in global::System.Guid Name, global::System.ReadOnlySpan<byte> pData)
    {
        fixed (byte* pDataLocal = &pData.GetPinnableReference())
        fixed (global::System.Guid* NameLocal = &Name)
            @this.SetPrivateData(NameLocal, (uint)pData.Length, pDataLocal);
    }

    /// <summary>
    /// Only the Guid needs pinning here; the object goes straight to the interface method, which
    /// does its own marshalling.
    /// </summary>
    internal static unsafe void SetPrivateDataInterface(this Windows.Win32.Graphics.Dxgi.IDXGIObject @this, in global::System.Guid Name, [global::System.Runtime.InteropServices.Optional] object pUnknown)
    {
        fixed (global::System.Guid* NameLocal = &Name)
            @this.SetPrivateDataInterface(NameLocal, pUnknown);
    }

    /// <summary>
    /// pDataSize is passed by ref, so it goes in and comes back changed by the callee. The span's
    /// length is never passed, so keep pDataSize no larger than pData.Length or the callee is told
    /// of more room than the span holds.
    /// </summary>
    internal static unsafe void GetPrivateData(this Windows.Win32.Graphics.Dxgi.IDXGIObject @this, in global::System.Guid Name, ref uint pDataSize, global::System.Span<byte> pData)
    {
        fixed (byte* pDataLocal = &pData.GetPinnableReference())
        fixed (global::System.Guid* NameLocal = &Name)
            @this.GetPrivateData(NameLocal, ref pDataSize, pDataLocal);
    }

    /// <summary>
    /// Asks for the parent as interface T. The IID comes from T, the raw pointer returned is
    /// wrapped as a managed T, and the raw reference is released afterwards.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void GetParent<[global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields)] T>(this Windows.Win32.Graphics.Dxgi.IDXGIObject @this, out T ppParent)
        where T : class
    {
        // Starts as null so the finally block can tell whether the native call handed back a
        // pointer that needs releasing.
        void* ppParentLocal = default;
        try
        {
            // Stored in a local because the native method takes the IID by address.
            var tmp_riid = ComOrWinRTObjectMarshaller.GetIID<T>();
            @this.GetParent(&tmp_riid, out ppParentLocal);
            // If the conversion throws, the exception propagates, but the finally block still
            // releases the pointer.
            ppParent = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)ppParentLocal)!;
        }
        finally
        {
            // Releases the reference carried by the raw pointer whether the conversion succeeded
            // or threw. The caller keeps only the managed object from ConvertToManaged.
            if ((nint)ppParentLocal != 0)
            {
                global::System.Runtime.InteropServices.Marshal.Release((nint)ppParentLocal);
            }
        }
    }
}

/// <summary>
/// Helpers for IDXGIOutput. The first four repeat the IDXGIObject helpers; the rest pin struct
/// arguments for mode lists, mode matching, gamma control and frame statistics.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal static class Graphics_Dxgi_IDXGIOutput_Extensions
{
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void SetPrivateData(this Windows.Win32.Graphics.Dxgi.IDXGIOutput @this, in global::System.Guid Name, global::System.ReadOnlySpan<byte> pData)
    {
        fixed (byte* pDataLocal = &pData.GetPinnableReference())
        fixed (global::System.Guid* NameLocal = &Name)
            @this.SetPrivateData(NameLocal, (uint)pData.Length, pDataLocal);
    }

    internal static unsafe void SetPrivateDataInterface(this Windows.Win32.Graphics.Dxgi.IDXGIOutput @this, in global::System.Guid Name, [global::System.Runtime.InteropServices.Optional] object pUnknown)
    {
        fixed (global::System.Guid* NameLocal = &Name)
            @this.SetPrivateDataInterface(NameLocal, pUnknown);
    }

    internal static unsafe void GetPrivateData(this Windows.Win32.Graphics.Dxgi.IDXGIOutput @this, in global::System.Guid Name, ref uint pDataSize, global::System.Span<byte> pData)
    {
        fixed (byte* pDataLocal = &pData.GetPinnableReference())
        fixed (global::System.Guid* NameLocal = &Name)
            @this.GetPrivateData(NameLocal, ref pDataSize, pDataLocal);
    }

    /// <summary>
    /// Works the same way as the IDXGIObject GetParent: resolve T's IID, convert the returned
    /// pointer, and release the raw reference in finally.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void GetParent<[global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields)] T>(this Windows.Win32.Graphics.Dxgi.IDXGIOutput @this, out T ppParent)
        where T : class
    {
        void* ppParentLocal = default;
        try
        {
            var tmp_riid = ComOrWinRTObjectMarshaller.GetIID<T>();
            @this.GetParent(&tmp_riid, out ppParentLocal);
            ppParent = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)ppParentLocal)!;
        }
        finally
        {
            if ((nint)ppParentLocal != 0)
            {
                global::System.Runtime.InteropServices.Marshal.Release((nint)ppParentLocal);
            }
        }
    }

    /// <summary>
    /// pNumModes goes in and comes back through ref. An empty pDesc pins to a null pointer, so a
    /// first call can fill in the mode count and a second call can pass a span of that size. The
    /// span's length is not passed, so pNumModes must not exceed it.
    /// </summary>
    internal static unsafe void GetDisplayModeList(this Windows.Win32.Graphics.Dxgi.IDXGIOutput @this, Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT EnumFormat, Windows.Win32.Graphics.Dxgi.DXGI_ENUM_MODES Flags, ref uint pNumModes, [global::System.Runtime.InteropServices.Optional] global::System.Span<Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC> pDesc)
    {
        fixed (Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC* pDescLocal = &pDesc.GetPinnableReference())
            @this.GetDisplayModeList(EnumFormat, Flags, ref pNumModes, pDescLocal);
    }

    /// <summary>
    /// Both descriptors are pinned: the one to match as input and pClosestMatch as the output slot.
    /// pConcernedDevice is optional and passed through unchanged.
    /// </summary>
    internal static unsafe void FindClosestMatchingMode(this Windows.Win32.Graphics.Dxgi.IDXGIOutput @this, in Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC pModeToMatch, out Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC pClosestMatch, [global::System.Runtime.InteropServices.Optional] object pConcernedDevice)
    {
        fixed (Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC* pClosestMatchLocal = &pClosestMatch)
        fixed (Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC* pModeToMatchLocal = &pModeToMatch)
            @this.FindClosestMatchingMode(pModeToMatchLocal, pClosestMatchLocal, pConcernedDevice);
    }

    /// <summary>
    /// Pins the out struct so the callee can write the capabilities straight into the caller's
    /// variable.
    /// </summary>
    internal static unsafe void GetGammaControlCapabilities(this Windows.Win32.Graphics.Dxgi.IDXGIOutput @this, out Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL_CAPABILITIES pGammaCaps)
    {
        fixed (Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL_CAPABILITIES* pGammaCapsLocal = &pGammaCaps)
            @this.GetGammaControlCapabilities(pGammaCapsLocal);
    }

    /// <summary>
    /// The gamma table is passed by in and pinned, so the struct is read from the caller's storage
    /// rather than from a local copy.
    /// </summary>
    internal static unsafe void SetGammaControl(this Windows.Win32.Graphics.Dxgi.IDXGIOutput @this, in Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL pArray)
    {
        fixed (Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL* pArrayLocal = &pArray)
            @this.SetGammaControl(pArrayLocal);
    }

    /// <summary>
    /// The callee fills the caller's out struct through the pinned address.
    /// </summary>
    internal static unsafe void GetGammaControl(this Windows.Win32.Graphics.Dxgi.IDXGIOutput @this, out Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL pArray)
    {
        fixed (Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL* pArrayLocal = &pArray)
            @this.GetGammaControl(pArrayLocal);
    }

    /// <summary>
    /// The statistics struct is pinned and written in place by the callee.
    /// </summary>
    internal static unsafe void GetFrameStatistics(this Windows.Win32.Graphics.Dxgi.IDXGIOutput @this, out Windows.Win32.Graphics.Dxgi.DXGI_FRAME_STATISTICS pStats)
    {
        fixed (Windows.Win32.Graphics.Dxgi.DXGI_FRAME_STATISTICS* pStatsLocal = &pStats)
            @this.GetFrameStatistics(pStatsLocal);
    }
}

/// <summary>
/// Helpers for IDXGISurface: the IDXGIObject set plus device lookup and mapping.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal static class Graphics_Dxgi_IDXGISurface_Extensions
{
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void SetPrivateData(this Windows.Win32.Graphics.Dxgi.IDXGISurface @this, in global::System.Guid Name, global::System.ReadOnlySpan<byte> pData)
    {
        fixed (byte* pDataLocal = &pData.GetPinnableReference())
        fixed (global::System.Guid* NameLocal = &Name)
            @this.SetPrivateData(NameLocal, (uint)pData.Length, pDataLocal);
    }

    internal static unsafe void SetPrivateDataInterface(this Windows.Win32.Graphics.Dxgi.IDXGISurface @this, in global::System.Guid Name, [global::System.Runtime.InteropServices.Optional] object pUnknown)
    {
        fixed (global::System.Guid* NameLocal = &Name)
            @this.SetPrivateDataInterface(NameLocal, pUnknown);
    }

    internal static unsafe void GetPrivateData(this Windows.Win32.Graphics.Dxgi.IDXGISurface @this, in global::System.Guid Name, ref uint pDataSize, global::System.Span<byte> pData)
    {
        fixed (byte* pDataLocal = &pData.GetPinnableReference())
        fixed (global::System.Guid* NameLocal = &Name)
            @this.GetPrivateData(NameLocal, ref pDataSize, pDataLocal);
    }

    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void GetParent<[global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields)] T>(this Windows.Win32.Graphics.Dxgi.IDXGISurface @this, out T ppParent)
        where T : class
    {
        void* ppParentLocal = default;
        try
        {
            var tmp_riid = ComOrWinRTObjectMarshaller.GetIID<T>();
            @this.GetParent(&tmp_riid, out ppParentLocal);
            ppParent = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)ppParentLocal)!;
        }
        finally
        {
            if ((nint)ppParentLocal != 0)
            {
                global::System.Runtime.InteropServices.Marshal.Release((nint)ppParentLocal);
            }
        }
    }

    /// <summary>
    /// Same shape as GetParent but calls GetDevice. T's IID picks the returned interface, and the
    /// raw pointer is released in finally once it has been converted.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void GetDevice<[global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields)] T>(this Windows.Win32.Graphics.Dxgi.IDXGISurface @this, out T ppDevice)
        where T : class
    {
        void* ppDeviceLocal = default;
        try
        {
            var tmp_riid = ComOrWinRTObjectMarshaller.GetIID<T>();
            @this.GetDevice(&tmp_riid, out ppDeviceLocal);
            ppDevice = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)ppDeviceLocal)!;
        }
        finally
        {
            if ((nint)ppDeviceLocal != 0)
            {
                global::System.Runtime.InteropServices.Marshal.Release((nint)ppDeviceLocal);
            }
        }
    }

    /// <summary>
    /// Pins the out rectangle so the callee writes the mapping result directly into pLockedRect;
    /// MapFlags passes through unchanged.
    /// </summary>
    internal static unsafe void Map(this Windows.Win32.Graphics.Dxgi.IDXGISurface @this, out Windows.Win32.Graphics.Dxgi.DXGI_MAPPED_RECT pLockedRect, Windows.Win32.Graphics.Dxgi.DXGI_MAP_FLAGS MapFlags)
    {
        fixed (Windows.Win32.Graphics.Dxgi.DXGI_MAPPED_RECT* pLockedRectLocal = &pLockedRect)
            @this.Map(pLockedRectLocal, MapFlags);
    }
}

/// <summary>
/// A span helper for reading text out of fixed-size character buffers.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal static class InlineArrayIndexerExtensions
{
    /// <summary>
    /// Cuts the span at the first '\0'. For "ab\0cd" IndexOf returns 2 and the result is "ab". With
    /// no null present, IndexOf returns -1 and the whole span comes back. An empty span also comes
    /// back empty.
    /// </summary>
    internal static global::System.ReadOnlySpan<char> SliceAtNull(this global::System.ReadOnlySpan<char> value)
    {
        var indexOfNull = value.IndexOf('\0');
        return indexOfNull >= 0 ? value[..indexOfNull] : value;
    }
}

/// <summary>
/// Helpers for IMFAttributes. Every keyed method pins guidKey, and value arguments are pinned,
/// passed as counts from array or span lengths, or replaced with null pointers in the shorter
/// overloads.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal static class Media_MediaFoundation_IMFAttributes_Extensions
{
    /// <summary>
    /// Both the key and the caller's PROPVARIANT_unmanaged are pinned, and the value slot is passed
    /// by ref so the callee can write into the caller's variable.
    /// </summary>
    internal static unsafe void GetItem(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, ref Windows.Win32.System.Com.StructuredStorage.PROPVARIANT_unmanaged pValue)
    {
        fixed (Windows.Win32.System.Com.StructuredStorage.PROPVARIANT_unmanaged* pValueLocal = &pValue)
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.GetItem(guidKeyLocal, pValueLocal);
    }

    /// <summary>
    /// Passes a null value pointer, so no value is copied out; only the call's outcome for the key
    /// is observed.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void GetItem(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey)
    {
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.GetItem(guidKeyLocal, (Windows.Win32.System.Com.StructuredStorage.PROPVARIANT_unmanaged*)null);
    }

    /// <summary>
    /// Pins the out type slot so the callee writes the attribute type straight into pType.
    /// </summary>
    internal static unsafe void GetItemType(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, out Windows.Win32.Media.MediaFoundation.MF_ATTRIBUTE_TYPE pType)
    {
        fixed (Windows.Win32.Media.MediaFoundation.MF_ATTRIBUTE_TYPE* pTypeLocal = &pType)
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.GetItemType(guidKeyLocal, pTypeLocal);
    }

    /// <summary>
    /// Value goes by in because the interface method takes it that way; only the key and the BOOL
    /// result need pinning.
    /// </summary>
    internal static unsafe void CompareItem(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, in Windows.Win32.System.Com.StructuredStorage.PROPVARIANT Value, out Windows.Win32.Foundation.BOOL pbResult)
    {
        fixed (Windows.Win32.Foundation.BOOL* pbResultLocal = &pbResult)
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.CompareItem(guidKeyLocal, in Value, pbResultLocal);
    }

    /// <summary>
    /// pTheirs is optional and passed through; only the out BOOL is pinned for the callee to write.
    /// </summary>
    internal static unsafe void Compare(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, [global::System.Runtime.InteropServices.Optional] Windows.Win32.Media.MediaFoundation.IMFAttributes pTheirs, Windows.Win32.Media.MediaFoundation.MF_ATTRIBUTES_MATCH_TYPE MatchType, out Windows.Win32.Foundation.BOOL pbResult)
    {
        fixed (Windows.Win32.Foundation.BOOL* pbResultLocal = &pbResult)
            @this.Compare(pTheirs, MatchType, pbResultLocal);
    }

    /// <summary>
    /// For this and the scalar getters below, only the key is pinned, because the interface method
    /// already takes the result as an out parameter.
    /// </summary>
    internal static unsafe void GetUINT32(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, out uint punValue)
    {
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.GetUINT32(guidKeyLocal, out punValue);
    }

    internal static unsafe void GetUINT64(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, out ulong punValue)
    {
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.GetUINT64(guidKeyLocal, out punValue);
    }

    internal static unsafe void GetDouble(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, out double pfValue)
    {
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.GetDouble(guidKeyLocal, out pfValue);
    }

    /// <summary>
    /// Both Guids are pinned here because the interface takes the result as a pointer too, not as
    /// an out parameter.
    /// </summary>
    internal static unsafe void GetGUID(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, out global::System.Guid pguidValue)
    {
        fixed (global::System.Guid* pguidValueLocal = &pguidValue)
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.GetGUID(guidKeyLocal, pguidValueLocal);
    }

    internal static unsafe void GetStringLength(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, out uint pcchLength)
    {
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.GetStringLength(guidKeyLocal, out pcchLength);
    }

    /// <summary>
    /// The buffer's capacity is pwszValue.Length, and pcchLength is pinned so the callee can report
    /// the length it wrote. An empty span pins to a null pointer with capacity 0.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void GetString(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, global::System.Span<char> pwszValue, ref uint pcchLength)
    {
        fixed (uint* pcchLengthLocal = &pcchLength)
        fixed (char* pwszValueLocal = &pwszValue.GetPinnableReference())
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.GetString(guidKeyLocal, pwszValueLocal, (uint)pwszValue.Length, pcchLengthLocal);
    }

    /// <summary>
    /// Same as the overload above, but passes a null length pointer, so the written length is not
    /// reported back.
    /// </summary>
    internal static unsafe void GetString(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, global::System.Span<char> pwszValue)
    {
        fixed (char* pwszValueLocal = &pwszValue.GetPinnableReference())
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.GetString(guidKeyLocal, pwszValueLocal, (uint)pwszValue.Length, (uint*)null);
    }

    /// <summary>
    /// The callee writes a pointer to string memory it allocated into ppwszValue. That memory is
    /// not freed here, so whoever receives ppwszValue is left holding it.
    /// </summary>
    internal static unsafe void GetAllocatedString(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, out Windows.Win32.Foundation.PWSTR ppwszValue, out uint pcchLength)
    {
        fixed (Windows.Win32.Foundation.PWSTR* ppwszValueLocal = &ppwszValue)
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.GetAllocatedString(guidKeyLocal, ppwszValueLocal, out pcchLength);
    }

    internal static unsafe void GetBlobSize(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, out uint pcbBlobSize)
    {
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.GetBlobSize(guidKeyLocal, out pcbBlobSize);
    }

    /// <summary>
    /// The capacity comes from the array length, and a null array sends 0. pcbBlobSize is pinned so
    /// the callee can report the size it used.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void GetBlob(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, byte[] pBuf, ref uint pcbBlobSize)
    {
        fixed (uint* pcbBlobSizeLocal = &pcbBlobSize)
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.GetBlob(guidKeyLocal, pBuf, (uint)(pBuf != null ? pBuf.Length : 0), pcbBlobSizeLocal);
    }

    /// <summary>
    /// Same capacity rule as above, but passes a null size pointer, so the blob's size is not
    /// reported back.
    /// </summary>
    internal static unsafe void GetBlob(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, byte[] pBuf)
    {
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.GetBlob(guidKeyLocal, pBuf, (uint)(pBuf != null ? pBuf.Length : 0), (uint*)null);
    }

    /// <summary>
    /// ppBuf is already a raw pointer-to-pointer and is passed through unpinned. The buffer the
    /// callee stores there is not freed here.
    /// </summary>
    internal static unsafe void GetAllocatedBlob(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, byte** ppBuf, out uint pcbSize)
    {
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.GetAllocatedBlob(guidKeyLocal, ppBuf, out pcbSize);
    }

    /// <summary>
    /// Looks up the object stored under guidKey as interface T. It follows the GetParent pattern,
    /// with the key pinned inside the try.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void GetUnknown<[global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields)] T>(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, out T ppv)
        where T : class
    {
        void* ppvLocal = default;
        try
        {
            fixed (global::System.Guid* guidKeyLocal = &guidKey)
            {
                var tmp_riid = ComOrWinRTObjectMarshaller.GetIID<T>();
                // Pinning is scoped to the call and conversion; ppvLocal lives outside it so the
                // finally block can still see the pointer.
                @this.GetUnknown(guidKeyLocal, &tmp_riid, out ppvLocal);
                ppv = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)ppvLocal)!;
            }
        }
        finally
        {
            // Releases the raw reference after conversion, or after a failure, whenever the callee
            // handed one back.
            if ((nint)ppvLocal != 0)
            {
                global::System.Runtime.InteropServices.Marshal.Release((nint)ppvLocal);
            }
        }
    }

    /// <summary>
    /// Only the key needs pinning; the PROPVARIANT is forwarded by in.
    /// </summary>
    internal static unsafe void SetItem(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, in Windows.Win32.System.Com.StructuredStorage.PROPVARIANT Value)
    {
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.SetItem(guidKeyLocal, in Value);
    }

    internal static unsafe void DeleteItem(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey)
    {
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.DeleteItem(guidKeyLocal);
    }

    internal static unsafe void SetUINT32(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, uint unValue)
    {
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.SetUINT32(guidKeyLocal, unValue);
    }

    internal static unsafe void SetUINT64(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, ulong unValue)
    {
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.SetUINT64(guidKeyLocal, unValue);
    }

    internal static unsafe void SetDouble(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, double fValue)
    {
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.SetDouble(guidKeyLocal, fValue);
    }

    /// <summary>
    /// Both the key and the value Guid are pinned because the interface takes them as pointers.
    /// </summary>
    internal static unsafe void SetGUID(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, in global::System.Guid guidValue)
    {
        fixed (global::System.Guid* guidValueLocal = &guidValue)
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.SetGUID(guidKeyLocal, guidValueLocal);
    }

    /// <summary>
    /// fixed on a string pins its characters, which the runtime keeps null-terminated. A null
    /// wszValue gives a null pointer instead of throwing here.
    /// </summary>
    internal static unsafe void SetString(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, string? wszValue)
    {
        fixed (char* wszValueLocal = wszValue)
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.SetString(guidKeyLocal, wszValueLocal);
    }

    /// <summary>
    /// The length comes from the array, and a null array sends 0. Zero-length and null arrays look
    /// the same to the callee apart from the array reference itself.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void SetBlob(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, byte[] pBuf)
    {
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.SetBlob(guidKeyLocal, pBuf, (uint)(pBuf != null ? pBuf.Length : 0));
    }

    /// <summary>
    /// Only the key is pinned; the object, which may be null, goes to the interface method
    /// unchanged.
    /// </summary>
    internal static unsafe void SetUnknown(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, in global::System.Guid guidKey, object? pUnknown)
    {
        fixed (global::System.Guid* guidKeyLocal = &guidKey)
            @this.SetUnknown(guidKeyLocal, pUnknown);
    }

    /// <summary>
    /// The key comes back through the pinned out Guid, and the value is written into the caller's
    /// PROPVARIANT_unmanaged through its pinned address.
    /// </summary>
    internal static unsafe void GetItemByIndex(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, uint unIndex, out global::System.Guid pguidKey, ref Windows.Win32.System.Com.StructuredStorage.PROPVARIANT_unmanaged pValue)
    {
        fixed (Windows.Win32.System.Com.StructuredStorage.PROPVARIANT_unmanaged* pValueLocal = &pValue)
        fixed (global::System.Guid* pguidKeyLocal = &pguidKey)
            @this.GetItemByIndex(unIndex, pguidKeyLocal, pValueLocal);
    }

    /// <summary>
    /// Passes a null value pointer so only the key at unIndex is fetched.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void GetItemByIndex(this Windows.Win32.Media.MediaFoundation.IMFAttributes @this, uint unIndex, out global::System.Guid pguidKey)
    {
        fixed (global::System.Guid* pguidKeyLocal = &pguidKey)
            @this.GetItemByIndex(unIndex, pguidKeyLocal, (Windows.Win32.System.Com.StructuredStorage.PROPVARIANT_unmanaged*)null);
    }
}

/// <summary>
/// Helpers for IMFByteStream that take the byte count from the array instead of a separate
/// argument.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal static class Media_MediaFoundation_IMFByteStream_Extensions
{
    /// <summary>
    /// Pins the out BOOL so the callee writes the end-of-stream flag directly into pfEndOfStream.
    /// </summary>
    internal static unsafe void IsEndOfStream(this Windows.Win32.Media.MediaFoundation.IMFByteStream @this, out Windows.Win32.Foundation.BOOL pfEndOfStream)
    {
        fixed (Windows.Win32.Foundation.BOOL* pfEndOfStreamLocal = &pfEndOfStream)
            @this.IsEndOfStream(pfEndOfStreamLocal);
    }

    /// <summary>
    /// The count is pb.Length, or 0 for a null array. For a 4096-byte array the request is 4096,
    /// and pcbRead reports how many bytes were actually read.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static void Read(this Windows.Win32.Media.MediaFoundation.IMFByteStream @this, byte[] pb, out uint pcbRead)
    {
        @this.Read(pb, (uint)(pb == null ? 0 : pb.Length), out pcbRead);
    }

    /// <summary>
    /// Same count rule as Read: pb.Length or 0, with pcbWritten reporting what the callee wrote.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static void Write(this Windows.Win32.Media.MediaFoundation.IMFByteStream @this, byte[] pb, out uint pcbWritten)
    {
        @this.Write(pb, (uint)(pb == null ? 0 : pb.Length), out pcbWritten);
    }
}

/// <summary>
/// Helpers for IMFDXGIDeviceManager that accept SafeHandles. Each one raises the handle's reference
/// count around the native call so the handle cannot be closed mid-call, and lowers it again in
/// finally.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal static class Media_MediaFoundation_IMFDXGIDeviceManager_Extensions
{
    /// <summary>
    /// Unwraps hDevice to a raw HANDLE and forwards it to the interface, keeping the handle
    /// referenced for the length of the call.
    /// </summary>
    internal static void CloseDeviceHandle(this Windows.Win32.Media.MediaFoundation.IMFDXGIDeviceManager @this, global::System.Runtime.InteropServices.SafeHandle hDevice)
    {
        // DangerousAddRef sets this to true only once the count has really been raised. The
        // finally block checks it so DangerousRelease is never called without a matching AddRef.
        var hDevice_gen_doNotAddRef = false;
        try
        {
            Windows.Win32.Foundation.HANDLE hDevice_gen;
            // A null handle throws ArgumentNullException before anything is referenced, so the
            // flag stays false and finally does nothing.
            if (hDevice is not null)
            {
                hDevice.DangerousAddRef(ref hDevice_gen_doNotAddRef);
                hDevice_gen = ((Windows.Win32.Foundation.HANDLE)(hDevice.DangerousGetHandle()));
            }
            else
                throw new global::System.ArgumentNullException(nameof(hDevice));
            @this.CloseDeviceHandle(hDevice_gen);
        }
        finally
        {
            // Balances the DangerousAddRef above, even when the native call throws.
            if (hDevice_gen_doNotAddRef)
            {
                hDevice.DangerousRelease();
            }
        }
    }

    /// <summary>
    /// Combines the SafeHandle pattern with the interface-result pattern. The handle is referenced
    /// for the call, the service is fetched as T by its IID, and both are cleaned up in finally.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void GetVideoService<[global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields)] T>(this Windows.Win32.Media.MediaFoundation.IMFDXGIDeviceManager @this, global::System.Runtime.InteropServices.SafeHandle hDevice, out T ppService)
        where T : class
    {
        var hDevice_gen_doNotAddRef = false;
        void* ppServiceLocal = default;
        try
        {
            Windows.Win32.Foundation.HANDLE hDevice_gen;
            if (hDevice is not null)
            {
                hDevice.DangerousAddRef(ref hDevice_gen_doNotAddRef);
                hDevice_gen = ((Windows.Win32.Foundation.HANDLE)(hDevice.DangerousGetHandle()));
            }
            else
                throw new global::System.ArgumentNullException(nameof(hDevice));
            var tmp_riid = ComOrWinRTObjectMarshaller.GetIID<T>();
            @this.GetVideoService(hDevice_gen, &tmp_riid, out ppServiceLocal);
            ppService = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)ppServiceLocal)!;
        }
        finally
        {
            if (hDevice_gen_doNotAddRef)
            {
                hDevice.DangerousRelease();
            }
            // Runs after the handle release. Independently, it releases the raw service pointer
            // once it has been converted to a managed object.
            if ((nint)ppServiceLocal != 0)
            {
                global::System.Runtime.InteropServices.Marshal.Release((nint)ppServiceLocal);
            }
        }
    }

    /// <summary>
    /// Pins riid and the caller's out pointer and unwraps hDevice the same way as above. The device
    /// pointer comes back raw and is not released here, so its reference passes to the caller.
    /// </summary>
    internal static unsafe void LockDevice(this Windows.Win32.Media.MediaFoundation.IMFDXGIDeviceManager @this, global::System.Runtime.InteropServices.SafeHandle hDevice, in global::System.Guid riid, out void* ppUnkDevice, Windows.Win32.Foundation.BOOL fBlock)
    {
        var hDevice_gen_doNotAddRef = false;
        try
        {
            // The pin lives inside the try so the finally block still releases the handle if the
            // call throws while pinned.
            fixed (void** ppUnkDeviceLocal = &ppUnkDevice)
            fixed (global::System.Guid* riidLocal = &riid)
            {
                Windows.Win32.Foundation.HANDLE hDevice_gen;
                if (hDevice is not null)
                {
                    hDevice.DangerousAddRef(ref hDevice_gen_doNotAddRef);
                    hDevice_gen = ((Windows.Win32.Foundation.HANDLE)(hDevice.DangerousGetHandle()));
                }
                else
                    throw new global::System.ArgumentNullException(nameof(hDevice));
                @this.LockDevice(hDevice_gen, riidLocal, ppUnkDeviceLocal, fBlock);
            }
        }
        finally
        {
            if (hDevice_gen_doNotAddRef)
            {
                hDevice.DangerousRelease();
            }
        }
    }

    /// <summary>
    /// Receives a new raw handle from the interface and places it in a SafeFileHandle that owns it.
    /// </summary>
    internal static unsafe void OpenDeviceHandle(this Windows.Win32.Media.MediaFoundation.IMFDXGIDeviceManager @this, out global::Microsoft.Win32.SafeHandles.SafeFileHandle phDevice)
    {
        // Created with a zero handle and ownsHandle true before the native call, so phDevice is
        // assigned even if the call throws.
        phDevice = new global::Microsoft.Win32.SafeHandles.SafeFileHandle((nint)0, true);
        Windows.Win32.Foundation.HANDLE phDevice_gen;
        @this.OpenDeviceHandle(&phDevice_gen);
        // Stores the returned value into the already-created SafeHandle, so closing phDevice
        // releases the handle the callee opened.
        global::System.Runtime.InteropServices.Marshal.InitHandle(phDevice, (nint)phDevice_gen.Value);
    }

    /// <summary>
    /// Uses the same reference-around-the-call pattern to pass hDevice's raw value to TestDevice.
    /// </summary>
    internal static void TestDevice(this Windows.Win32.Media.MediaFoundation.IMFDXGIDeviceManager @this, global::System.Runtime.InteropServices.SafeHandle hDevice)
    {
        var hDevice_gen_doNotAddRef = false;
        try
        {
            Windows.Win32.Foundation.HANDLE hDevice_gen;
            if (hDevice is not null)
            {
                hDevice.DangerousAddRef(ref hDevice_gen_doNotAddRef);
                hDevice_gen = ((Windows.Win32.Foundation.HANDLE)(hDevice.DangerousGetHandle()));
            }
            else
                throw new global::System.ArgumentNullException(nameof(hDevice));
            @this.TestDevice(hDevice_gen);
        }
        finally
        {
            if (hDevice_gen_doNotAddRef)
            {
                hDevice.DangerousRelease();
            }
        }
    }

    /// <summary>
    /// Uses the same SafeHandle pattern; fSaveState passes through unchanged.
    /// </summary>
    internal static void UnlockDevice(this Windows.Win32.Media.MediaFoundation.IMFDXGIDeviceManager @this, global::System.Runtime.InteropServices.SafeHandle hDevice, Windows.Win32.Foundation.BOOL fSaveState)
    {
        var hDevice_gen_doNotAddRef = false;
        try
        {
            Windows.Win32.Foundation.HANDLE hDevice_gen;
            if (hDevice is not null)
            {
                hDevice.DangerousAddRef(ref hDevice_gen_doNotAddRef);
                hDevice_gen = ((Windows.Win32.Foundation.HANDLE)(hDevice.DangerousGetHandle()));
            }
            else
                throw new global::System.ArgumentNullException(nameof(hDevice));
            @this.UnlockDevice(hDevice_gen, fSaveState);
        }
        finally
        {
            if (hDevice_gen_doNotAddRef)
            {
                hDevice.DangerousRelease();
            }
        }
    }

}

/// <summary>
/// Helpers for IMFMediaBuffer that pin the caller's out variables for Lock.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal static class Media_MediaFoundation_IMFMediaBuffer_Extensions
{
    /// <summary>
    /// All three outs are pinned so the callee writes the buffer pointer and both lengths straight
    /// into the caller's variables.
    /// </summary>
    internal static unsafe void Lock(this Windows.Win32.Media.MediaFoundation.IMFMediaBuffer @this, out byte* ppbBuffer, out uint pcbMaxLength, out uint pcbCurrentLength)
    {
        fixed (uint* pcbCurrentLengthLocal = &pcbCurrentLength)
        fixed (uint* pcbMaxLengthLocal = &pcbMaxLength)
        fixed (byte** ppbBufferLocal = &ppbBuffer)
            @this.Lock(ppbBufferLocal, pcbMaxLengthLocal, pcbCurrentLengthLocal);
    }

    /// <summary>
    /// Passes null for both length pointers, so only the buffer pointer is returned.
    /// </summary>
    internal static unsafe void Lock(this Windows.Win32.Media.MediaFoundation.IMFMediaBuffer @this, out byte* ppbBuffer)
    {
        fixed (byte** ppbBufferLocal = &ppbBuffer)
            @this.Lock(ppbBufferLocal, (uint*)null, (uint*)null);
    }
}
