/*
 * Wraps a native media sample, which carries the same GUID-keyed attribute store as
 * IMFAttributes_unmanaged, through wrappers that pin managed arguments and pass raw addresses on.
 * The struct is only a vtable pointer, reached through native object pointers. Compare takes an
 * IMFAttributes_unmanaged pointer, so a sample's attributes can be matched against any attribute
 * store. The two generic methods convert a returned interface pointer to a managed object and then
 * drop the raw reference.
 */
using System;
using System.Runtime.InteropServices;

namespace Windows.Win32.Media.MediaFoundation;
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
[global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
[global::System.Runtime.InteropServices.GuidAttribute("C40A00F2-B93A-4D80-AE8C-5A1C634F58E4")]
internal partial struct IMFSample_unmanaged : IComIID
{
    /// <summary>
    /// Sole field, pointing at the native method table, so the struct's address is exactly what
    /// native callers expect.
    /// </summary>
    private unsafe void** lpVtbl;

    /// <summary>
    /// Returns the native HRESULT as is, leaving the caller to check it; the IID is taken from T
    /// through the marshaller.
    /// </summary>
    internal unsafe global::Windows.Win32.Foundation.HRESULT QueryInterface<[global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields)] T>(out T ppvObject) where T : class
    {
        // Left null unless the native call stores a pointer, which the finally block relies on.
        void* ppvObject2 = default;
        try
        {
            Guid iid = ComOrWinRTObjectMarshaller.GetIID<T>();
            global::Windows.Win32.Foundation.HRESULT result = this.QueryInterface(&iid, &ppvObject2);
            // The object is converted while the raw reference still holds the native object alive.
            ppvObject = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)ppvObject2);
            return result;
        }
        finally
        {
            // Executes on every path, including a throwing conversion, and releases only a pointer
            // that was actually written, so the reference from the native call is dropped once.
            if ((nuint)ppvObject2 != 0)
            {
                Marshal.Release((nint)ppvObject2);
            }
        }
    }

    /// <summary>
    /// The key is pinned for the call because an in parameter can refer to a field of a movable
    /// object. pValue goes through by ref.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void GetItem(in global::System.Guid guidKey, ref global::Windows.Win32.System.Com.StructuredStorage.PROPVARIANT_unmanaged pValue)
    {
        fixed (global::System.Guid* guidKey2 = &guidKey)
        {
            this.GetItem(guidKey: guidKey2, pValue: ref pValue);
        }
    }

    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void GetItemType(in global::System.Guid guidKey, out global::Windows.Win32.Media.MediaFoundation.MF_ATTRIBUTE_TYPE pType)
    {
        // The type result is received through a pointer, so it is pinned alongside the key.
        fixed (MF_ATTRIBUTE_TYPE* ptr = &pType)
        {
            fixed (global::System.Guid* guidKey2 = &guidKey)
            {
                this.GetItemType(guidKey2, ptr);
            }
        }
    }

    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void CompareItem(in global::System.Guid guidKey, in global::Windows.Win32.System.Com.StructuredStorage.PROPVARIANT_unmanaged Value, out global::Windows.Win32.Foundation.BOOL pbResult)
    {
        // Any nonzero BOOL written here means the stored item equals Value; test it with the
        // implicit bool conversion.
        fixed (global::Windows.Win32.Foundation.BOOL* ptr = &pbResult)
        {
            fixed (global::System.Guid* guidKey2 = &guidKey)
            {
                this.CompareItem(guidKey2, in Value, ptr);
            }
        }
    }

    /// <summary>
    /// A null pTheirs is allowed, as the Optional attribute marks. Only the BOOL result needs
    /// pinning.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void Compare([global::System.Runtime.InteropServices.Optional] IMFAttributes_unmanaged* pTheirs, MF_ATTRIBUTES_MATCH_TYPE MatchType, out global::Windows.Win32.Foundation.BOOL pbResult)
    {
        fixed (global::Windows.Win32.Foundation.BOOL* ptr = &pbResult)
        {
            this.Compare(pTheirs, MatchType, ptr);
        }
    }

    /// <summary>
    /// Only the key is pinned; the number comes back through an out parameter directly.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void GetUINT32(in global::System.Guid guidKey, out uint punValue)
    {
        fixed (global::System.Guid* guidKey2 = &guidKey)
        {
            this.GetUINT32(guidKey2, out punValue);
        }
    }

    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void GetUINT64(in global::System.Guid guidKey, out ulong punValue)
    {
        fixed (global::System.Guid* guidKey2 = &guidKey)
        {
            this.GetUINT64(guidKey2, out punValue);
        }
    }

    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void GetDouble(in global::System.Guid guidKey, out double pfValue)
    {
        fixed (global::System.Guid* guidKey2 = &guidKey)
        {
            this.GetDouble(guidKey2, out pfValue);
        }
    }

    /// <summary>
    /// The GUID result is written through a pointer, so its slot is pinned with the key.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void GetGUID(in global::System.Guid guidKey, out global::System.Guid pguidValue)
    {
        fixed (Guid* ptr = &pguidValue)
        {
            fixed (global::System.Guid* guidKey2 = &guidKey)
            {
                this.GetGUID(guidKey2, ptr);
            }
        }
    }

    /// <summary>
    /// The length reported here leaves no room for the terminator, so GetString needs a span one
    /// character longer.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void GetStringLength(in global::System.Guid guidKey, out uint pcchLength)
    {
        fixed (global::System.Guid* guidKey2 = &guidKey)
        {
            this.GetStringLength(guidKey2, out pcchLength);
        }
    }

    /// <summary>
    /// Capacity is the span's Length in characters, so a 32-char span is passed as 32. The pinned
    /// pcchLength receives the copied count. An empty span pins to a null pointer with a capacity
    /// of 0.
    /// </summary>
    internal unsafe void GetString(in global::System.Guid guidKey, global::System.Span<char> pwszValue, ref uint pcchLength)
    {
        fixed (uint* ptr = &pcchLength)
        {
            fixed (char* ptr2 = &pwszValue.GetPinnableReference())
            {
                fixed (global::System.Guid* guidKey2 = &guidKey)
                {
                    this.GetString(guidKey2, (global::Windows.Win32.Foundation.PWSTR)ptr2, (uint)pwszValue.Length, ptr);
                }
            }
        }
    }

    /// <summary>
    /// No length pointer is passed, so the end of the copied text must be found by its terminating
    /// null.
    /// </summary>
    internal unsafe void GetString(in global::System.Guid guidKey, global::System.Span<char> pwszValue)
    {
        fixed (char* ptr = &pwszValue.GetPinnableReference())
        {
            fixed (global::System.Guid* guidKey2 = &guidKey)
            {
                this.GetString(guidKey2, (global::Windows.Win32.Foundation.PWSTR)ptr, (uint)pwszValue.Length, null);
            }
        }
    }

    /// <summary>
    /// The native side allocates the string; the caller owns it afterwards and frees it with
    /// CoTaskMemFree.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void GetAllocatedString(in global::System.Guid guidKey, out global::Windows.Win32.Foundation.PWSTR ppwszValue, out uint pcchLength)
    {
        fixed (global::Windows.Win32.Foundation.PWSTR* ptr = &ppwszValue)
        {
            fixed (global::System.Guid* guidKey2 = &guidKey)
            {
                this.GetAllocatedString(guidKey2, ptr, out pcchLength);
            }
        }
    }

    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void GetBlobSize(in global::System.Guid guidKey, out uint pcbBlobSize)
    {
        fixed (global::System.Guid* guidKey2 = &guidKey)
        {
            this.GetBlobSize(guidKey2, out pcbBlobSize);
        }
    }

    /// <summary>
    /// pBuf names only the first destination byte, and cbBufSize states how many bytes may follow
    /// it. The caller must back that claim. The copied size is written back through the pinned
    /// pcbBlobSize.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void GetBlob(in global::System.Guid guidKey, out byte pBuf, uint cbBufSize, ref uint pcbBlobSize)
    {
        fixed (uint* ptr = &pcbBlobSize)
        {
            fixed (global::System.Guid* guidKey2 = &guidKey)
            {
                this.GetBlob(guidKey2, out pBuf, cbBufSize, ptr);
            }
        }
    }

    /// <summary>
    /// The size pointer is null here, so nothing reports how many bytes were copied.
    /// </summary>
    internal unsafe void GetBlob(in global::System.Guid guidKey, out byte pBuf, uint cbBufSize)
    {
        fixed (global::System.Guid* guidKey2 = &guidKey)
        {
            this.GetBlob(guidKey2, out pBuf, cbBufSize, null);
        }
    }

    /// <summary>
    /// ppBuf is forwarded unchanged as a raw pointer. The blob it receives is the caller's to free
    /// with CoTaskMemFree.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void GetAllocatedBlob(in global::System.Guid guidKey, byte** ppBuf, out uint pcbSize)
    {
        fixed (global::System.Guid* guidKey2 = &guidKey)
        {
            this.GetAllocatedBlob(guidKey2, ppBuf, out pcbSize);
        }
    }

    /// <summary>
    /// Fetches an object stored under an attribute key as interface T, converts it to a managed
    /// object and releases the raw pointer. No HRESULT is returned.
    /// </summary>
    internal unsafe void GetUnknown<[global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields)] T>(in global::System.Guid guidKey, out T ppv) where T : class
    {
        void* ppv2 = default(void*);
        try
        {
            fixed (global::System.Guid* guidKey2 = &guidKey)
            {
                // The IID local lives inside the fixed scope, so its address and the key's stay
                // valid during the native call.
                Guid iid = ComOrWinRTObjectMarshaller.GetIID<T>();
                this.GetUnknown(guidKey2, &iid, &ppv2);
                ppv = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)ppv2);
            }
        }
        finally
        {
            // Releases the raw reference exactly once, after conversion, even if conversion threw.
            if ((nuint)ppv2 != 0)
            {
                Marshal.Release((nint)ppv2);
            }
        }
    }

    /// <summary>
    /// The PROPVARIANT is passed by in reference rather than copied; only the key is pinned
    /// explicitly.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void SetItem(in global::System.Guid guidKey, in global::Windows.Win32.System.Com.StructuredStorage.PROPVARIANT_unmanaged Value)
    {
        fixed (global::System.Guid* guidKey2 = &guidKey)
        {
            this.SetItem(guidKey: guidKey2, in Value);
        }
    }

    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void DeleteItem(in global::System.Guid guidKey)
    {
        fixed (global::System.Guid* guidKey2 = &guidKey)
        {
            this.DeleteItem(guidKey2);
        }
    }

    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void SetUINT32(in global::System.Guid guidKey, uint unValue)
    {
        fixed (global::System.Guid* guidKey2 = &guidKey)
        {
            this.SetUINT32(guidKey: guidKey2, unValue);
        }
    }

    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void SetUINT64(in global::System.Guid guidKey, ulong unValue)
    {
        fixed (global::System.Guid* guidKey2 = &guidKey)
        {
            this.SetUINT64(guidKey: guidKey2, unValue);
        }
    }

    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void SetDouble(in global::System.Guid guidKey, double fValue)
    {
        fixed (global::System.Guid* guidKey2 = &guidKey)
        {
            this.SetDouble(guidKey: guidKey2, fValue);
        }
    }

    /// <summary>
    /// Both GUIDs go to native code as addresses, so both are pinned.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void SetGUID(in global::System.Guid guidKey, in global::System.Guid guidValue)
    {
        fixed (global::System.Guid* guidValue2 = &guidValue)
        {
            fixed (global::System.Guid* guidKey2 = &guidKey)
            {
                this.SetGUID(guidKey2, guidValue2);
            }
        }
    }

    /// <summary>
    /// The pinned string already ends in a null character, so it serves as a null-terminated wide
    /// string. A null string is passed on as a null pointer.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void SetString(in global::System.Guid guidKey, string wszValue)
    {
        fixed (char* ptr = wszValue)
        {
            fixed (global::System.Guid* guidKey2 = &guidKey)
            {
                this.SetString(guidKey2, (global::Windows.Win32.Foundation.PCWSTR)ptr);
            }
        }
    }

    /// <summary>
    /// At least cbBufSize bytes must be readable from pBuf onward, such as from the first element
    /// of a sufficiently long byte array.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void SetBlob(in global::System.Guid guidKey, in byte pBuf, uint cbBufSize)
    {
        fixed (global::System.Guid* guidKey2 = &guidKey)
        {
            this.SetBlob(guidKey2, in pBuf, cbBufSize);
        }
    }

    /// <summary>
    /// Forwarded without any AddRef or Release in this wrapper.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void SetUnknown(in global::System.Guid guidKey, global::Windows.Win32.System.Com.IUnknown* pUnknown)
    {
        fixed (global::System.Guid* guidKey2 = &guidKey)
        {
            this.SetUnknown(guidKey2, pUnknown);
        }
    }

    /// <summary>
    /// The index picks an entry, and the entry's key and value are written back. The key slot is
    /// pinned because it arrives by pointer.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal unsafe void GetItemByIndex(uint unIndex, out global::System.Guid pguidKey, ref global::Windows.Win32.System.Com.StructuredStorage.PROPVARIANT_unmanaged pValue)
    {
        fixed (Guid* ptr = &pguidKey)
        {
            this.GetItemByIndex(unIndex, ptr, ref pValue);
        }
    }

    /// <summary>
    /// Matches the struct's GuidAttribute and is built from numeric fields, so no string is parsed
    /// at initialization.
    /// </summary>
    internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0xC40A00F2u, 0xB93A, 0x4D80, 0xAE, 0x8C, 0x5A, 0x1C, 0x63, 0x4F, 0x58, 0xE4);
}
