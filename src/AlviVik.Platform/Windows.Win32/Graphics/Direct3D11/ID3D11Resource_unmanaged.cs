/*
 * Presents a native Direct3D 11 resource object to managed code as a pointer-sized struct. Its
 * methods pin spans, in arguments and out arguments and forward them to the pointer-taking
 * overloads of the same names, and GetType reports which kind of resource the object is.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;
using Windows.Win32.System.Com;

namespace Windows.Win32.Graphics.Direct3D11;

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
[global::System.Runtime.InteropServices.GuidAttribute("DC8E63F3-D12B-4952-B47B-5E45026A862D")]
[global::System.Runtime.Versioning.SupportedOSPlatformAttribute("windows6.1")]
internal unsafe partial struct ID3D11Resource_unmanaged : global::Windows.Win32.IComIID
{
    private void** lpVtbl;

    internal HRESULT QueryInterface<[global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembersAttribute(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields)] T>(out T ppvObject)
        where T : class
    {
        void* object_local = default;
        try
        {
            global::System.Guid riid = ComOrWinRTObjectMarshaller.GetIID<T>();
            HRESULT __retval = QueryInterface(&riid, &object_local);
            // Conversion runs even when QueryInterface failed and left object_local null. The cast
            // throws InvalidCastException only for a converted object that is not a T, and the
            // finally block runs either way.
            ppvObject = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)object_local);
            return __retval;
        }
        finally
        {
            if ((nuint)(nint)object_local != 0u)
            {
                global::System.Runtime.InteropServices.Marshal.Release((nint)object_local);
            }
        }
    }

    /// <summary>
    /// Priority 1 ranks this overload above equally applicable candidates at the default priority
    /// 0, so span-based calls bind here.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal void GetPrivateData(in global::System.Guid guid, ref uint pDataSize, [global::System.Runtime.InteropServices.OptionalAttribute] global::System.Span<byte> pData)
    {
        fixed (byte* pData_local = &pData.GetPinnableReference())
        fixed (global::System.Guid* guid_local = &guid)
        {
            GetPrivateData(guid_local, ref pDataSize, pData_local);
        }
    }

    internal void SetPrivateData(in global::System.Guid guid, [global::System.Runtime.InteropServices.OptionalAttribute] global::System.ReadOnlySpan<byte> pData)
    {
        fixed (byte* pData_local = &pData.GetPinnableReference())
        fixed (global::System.Guid* guid_local = &guid)
        {
            // The length comes from the span: 8 bytes pass size 8, and an empty span passes a null
            // pointer with size 0, which Direct3D treats as removing the data stored under guid.
            SetPrivateData(guid_local, (uint)pData.Length, pData_local);
        }
    }

    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal void SetPrivateDataInterface(in global::System.Guid guid, [global::System.Runtime.InteropServices.OptionalAttribute] IUnknown* pData)
    {
        fixed (global::System.Guid* guid_local = &guid)
        {
            SetPrivateDataInterface(guid_local, pData);
        }
    }

    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal void GetType(out D3D11_RESOURCE_DIMENSION pResourceDimension)
    {
        // The out target may sit inside a heap object, such as a class field, so it is pinned
        // while the native call writes the D3D11_RESOURCE_DIMENSION value.
        fixed (D3D11_RESOURCE_DIMENSION* pResourceDimension_local = &pResourceDimension)
        {
            GetType(pResourceDimension_local);
        }
    }

    internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0xDC8E63F3, 0xD12B, 0x4952, 0xB4, 0x7B, 0x5E, 0x45, 0x02, 0x6A, 0x86, 0x2D);
}
