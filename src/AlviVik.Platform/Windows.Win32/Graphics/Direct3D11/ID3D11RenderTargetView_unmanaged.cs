/*
 * Lets managed code call a native Direct3D 11 render-target-view object through a pointer-sized
 * struct. Most methods pin spans, in arguments and out arguments with fixed and hand the pointers
 * to the same-named pointer-taking overloads; QueryInterface instead yields a managed object and
 * releases the raw reference it obtained.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;
using Windows.Win32.System.Com;

namespace Windows.Win32.Graphics.Direct3D11;

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
[global::System.Runtime.InteropServices.GuidAttribute("DFDBA067-0B8D-4865-875B-D7B4516CC164")]
[global::System.Runtime.Versioning.SupportedOSPlatformAttribute("windows6.1")]
internal unsafe partial struct ID3D11RenderTargetView_unmanaged : global::Windows.Win32.IComIID
{
    private void** lpVtbl;

    /// <summary>
    /// Gets the interface ID for T from ComOrWinRTObjectMarshaller, queries the native object and
    /// converts the returned pointer to a managed object cast to T. The HRESULT is passed back
    /// unchecked, so E_NOINTERFACE or any other failure must be read from the return value.
    /// </summary>
    internal HRESULT QueryInterface<[global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembersAttribute(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields)] T>(out T ppvObject)
        where T : class
    {
        void* object_local = default;
        try
        {
            global::System.Guid riid = ComOrWinRTObjectMarshaller.GetIID<T>();
            HRESULT __retval = QueryInterface(&riid, &object_local);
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

    [global::System.Runtime.CompilerServices.OverloadResolutionPriorityAttribute(1)]
    internal void GetPrivateData(in global::System.Guid guid, ref uint pDataSize, [global::System.Runtime.InteropServices.OptionalAttribute] global::System.Span<byte> pData)
    {
        // Typical two-step read: an empty span with pDataSize = 0 makes Direct3D report the stored
        // size, say 16. A second call with a 16-byte span and pDataSize = 16 then copies the
        // bytes.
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
    internal void GetDesc(out D3D11_RENDER_TARGET_VIEW_DESC pDesc)
    {
        fixed (D3D11_RENDER_TARGET_VIEW_DESC* pDesc_local = &pDesc)
        {
            GetDesc(pDesc_local);
        }
    }

    /// <summary>
    /// Holds the same identifier as the GuidAttribute on the struct, split into the Guid
    /// constructor's 32-bit part, two 16-bit parts and eight byte parts; the two must be kept
    /// equal.
    /// </summary>
    internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0xDFDBA067, 0x0B8D, 0x4865, 0x87, 0x5B, 0xD7, 0xB4, 0x51, 0x6C, 0xC1, 0x64);
}
