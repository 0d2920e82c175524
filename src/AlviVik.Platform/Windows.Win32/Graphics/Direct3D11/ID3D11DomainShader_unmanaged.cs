/*
 * Presents a native Direct3D 11 domain shader object to managed code through its vtable pointer.
 * The methods convert managed arguments into raw pointers, pin them for one call, and forward to
 * the same-named pointer overloads. QueryInterface also wraps the pointer it gets back as a
 * managed object and releases the raw reference.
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

[global::System.Runtime.InteropServices.Guid("F582C508-0F36-490C-9977-31EECE268CFA")]
[SupportedOSPlatform("windows6.1")]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal partial struct ID3D11DomainShader_unmanaged : IComIID
{
    /// <summary>
    /// The only field, holding the address of the function table, so the struct's address is the
    /// COM interface pointer.
    /// </summary>
    private unsafe void** lpVtbl;

    [SupportedOSPlatform("windows6.1")]
    internal unsafe HRESULT QueryInterface<[global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields)] T>(out T ppvObject)
        where T: class
    {
        // Stays null unless QueryInterface writes a pointer, which lets the finally block skip
        // Release.
        void* ppvInner = null;
        try
        {
            var guid = ComOrWinRTObjectMarshaller.GetIID<T>();
            // Returns the HRESULT to the caller instead of throwing on failure.
            var __retVal = this.QueryInterface(&guid, &ppvInner);
            ppvObject = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)ppvInner);
            return __retVal;
        }
        finally
        {
            if (ppvInner is not null)
            {
                // Releases the raw reference even if the conversion or the cast to T throws.
                global::System.Runtime.InteropServices.Marshal.Release((nint)ppvInner);
            }
        }
    }

    /// <summary>
    /// The priority attribute makes this by-reference form win over the pointer overload. pDataSize
    /// is passed through by reference unchanged.
    /// </summary>
    [OverloadResolutionPriority(1)]
    [SupportedOSPlatform("windows6.1")]
    internal unsafe void GetPrivateData(scoped in global::System.Guid guid, ref uint pDataSize, [global::System.Runtime.InteropServices.Optional] global::System.Span<byte> pData)
    {
        // An empty span pins to a null pointer, which is how the buffer is left out.
        fixed (byte* pDataLocal = &pData.GetPinnableReference())
        {
            fixed (global::System.Guid* guidLocal = &guid)
            {
                this.GetPrivateData(guidLocal, ref pDataSize, (void*)pDataLocal);
            }
        }
    }

    /// <summary>
    /// Sends pData.Length as the byte count; an empty span sends a null pointer with 0.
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
    /// Pins only the Guid; the interface pointer, which may be null, goes through as it is.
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

    /// <summary>The interface identifier for <see cref="global::Windows.Win32.Graphics.Direct3D11.ID3D11DomainShader"/>.</summary>
    internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0xF582C508u, 0x0F36, 0x490C, 0x99, 0x77, 0x31, 0xEE, 0xCE, 0x26, 0x8C, 0xFA);
}
