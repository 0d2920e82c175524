/*
 * Presents a native Direct3D 11 query object to managed code through its vtable pointer. The
 * methods pin managed arguments for one call and forward raw pointers to the same-named pointer
 * overloads. QueryInterface converts the returned pointer into a managed object and drops the raw
 * reference. GetDesc writes the query's description directly into the caller's variable.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using Windows.Win32.Foundation;
using Windows.Win32.System.Com;

namespace Windows.Win32.Graphics.Direct3D11;

[global::System.Runtime.InteropServices.Guid("D6C00747-87B7-425E-B84D-44D108560AFD")]
[SupportedOSPlatform("windows6.1")]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal partial struct ID3D11Query_unmanaged : IComIID
{
    /// <summary>
    /// Holds the function-table address; being the only field, it makes the struct's address the
    /// COM interface pointer.
    /// </summary>
    private unsafe void** lpVtbl;

    [SupportedOSPlatform("windows6.1")]
    internal unsafe HRESULT QueryInterface<[global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields)] T>(out T ppvObject)
        where T: class
    {
        // A null value means no pointer was written, and then the finally block does nothing.
        void* ppvInner = null;
        try
        {
            var guid = ComOrWinRTObjectMarshaller.GetIID<T>();
            // The result code goes back to the caller; failure is not turned into an exception
            // here.
            var __retVal = this.QueryInterface(&guid, &ppvInner);
            ppvObject = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)ppvInner);
            return __retVal;
        }
        finally
        {
            if (ppvInner is not null)
            {
                // Releases the raw reference after conversion, and also if the conversion or the
                // cast throws.
                global::System.Runtime.InteropServices.Marshal.Release((nint)ppvInner);
            }
        }
    }

    /// <summary>
    /// Preferred over the pointer overload through its priority attribute. pDataSize goes through
    /// by reference as given.
    /// </summary>
    [OverloadResolutionPriority(1)]
    [SupportedOSPlatform("windows6.1")]
    internal unsafe void GetPrivateData(scoped in global::System.Guid guid, ref uint pDataSize, [global::System.Runtime.InteropServices.Optional] global::System.Span<byte> pData)
    {
        // An empty pData becomes a null pointer when pinned.
        fixed (byte* pDataLocal = &pData.GetPinnableReference())
        {
            fixed (global::System.Guid* guidLocal = &guid)
            {
                this.GetPrivateData(guidLocal, ref pDataSize, (void*)pDataLocal);
            }
        }
    }

    /// <summary>
    /// The byte count is pData.Length, so 4 bytes send 4; an empty span sends null and 0.
    /// </summary>
    [SupportedOSPlatform("windows6.1")]
    internal unsafe void SetPrivateData(scoped in global::System.Guid guid, [global::System.Runtime.InteropServices.Optional] global::System.ReadOnlySpan<byte> pData)
    {
        fixed (byte* pDataLocal = &pData.GetPinnableReference())
        {
            fixed (global::System.Guid* guidLocal = &guid)
            {
                this.SetPrivateData(guidLocal, (uint)pData.Length, (void*)pDataLocal);
            }
        }
    }

    /// <summary>
    /// Pins only the Guid; the interface pointer is forwarded unchanged and may be null.
    /// </summary>
    [OverloadResolutionPriority(1)]
    [SupportedOSPlatform("windows6.1")]
    internal unsafe void SetPrivateDataInterface(scoped in global::System.Guid guid, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.System.Com.IUnknown* pData)
    {
        fixed (global::System.Guid* guidLocal = &guid)
        {
            this.SetPrivateDataInterface(guidLocal, pData);
        }
    }

    /// <summary>
    /// The out description is pinned in place, so the native call writes directly into the caller's
    /// variable.
    /// </summary>
    [OverloadResolutionPriority(1)]
    [SupportedOSPlatform("windows6.1")]
    internal unsafe void GetDesc(out global::Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC pDesc)
    {
        fixed (global::Windows.Win32.Graphics.Direct3D11.D3D11_QUERY_DESC* pDesc1 = &pDesc)
        {
            this.GetDesc(pDesc1);
        }
    }

    /// <summary>The interface identifier for <see cref="global::Windows.Win32.Graphics.Direct3D11.ID3D11Query"/>.</summary>
    internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0xD6C00747u, 0x87B7, 0x425E, 0xB8, 0x4D, 0x44, 0xD1, 0x08, 0x56, 0x0A, 0xFD);
}
