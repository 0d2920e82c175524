/*
 * Presents a native Direct3D 11 hull shader object to managed code through its vtable pointer.
 * Each method pins its managed arguments for the length of one call and forwards raw pointers to
 * the same-named pointer overload. QueryInterface additionally turns the returned pointer into a
 * managed object and drops the raw reference.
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

[global::System.Runtime.InteropServices.Guid("8E5C6061-628A-4C8E-8264-BBE45CB3D5DD")]
[SupportedOSPlatform("windows6.1")]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal partial struct ID3D11HullShader_unmanaged : IComIID
{
    /// <summary>
    /// The struct's only field, pointing at the object's function table, so a pointer to the struct
    /// is the COM interface pointer.
    /// </summary>
    private unsafe void** lpVtbl;

    [SupportedOSPlatform("windows6.1")]
    internal unsafe HRESULT QueryInterface<[global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields)] T>(out T ppvObject)
        where T: class
    {
        // Stays null when nothing is written, and Release is then skipped.
        void* ppvInner = null;
        try
        {
            var guid = ComOrWinRTObjectMarshaller.GetIID<T>();
            // The result code is handed back to the caller; failure does not throw here.
            var __retVal = this.QueryInterface(&guid, &ppvInner);
            ppvObject = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)ppvInner);
            return __retVal;
        }
        finally
        {
            if (ppvInner is not null)
            {
                // Runs whether the conversion and cast succeed or throw, so the raw reference is
                // dropped in both cases.
                global::System.Runtime.InteropServices.Marshal.Release((nint)ppvInner);
            }
        }
    }

    /// <summary>
    /// The priority attribute makes the compiler prefer this form over the pointer overload. The
    /// size goes through by reference without change.
    /// </summary>
    [OverloadResolutionPriority(1)]
    [SupportedOSPlatform("windows6.1")]
    internal unsafe void GetPrivateData(scoped in global::System.Guid guid, ref uint pDataSize, [global::System.Runtime.InteropServices.Optional] global::System.Span<byte> pData)
    {
        // An empty pData becomes a null pointer once pinned.
        fixed (byte* pDataLocal = &pData.GetPinnableReference())
        {
            fixed (global::System.Guid* guidLocal = &guid)
            {
                this.GetPrivateData(guidLocal, ref pDataSize, (void*)pDataLocal);
            }
        }
    }

    /// <summary>
    /// Sends pData.Length as the size in bytes; an empty span sends null with 0.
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
    /// Pins just the Guid and forwards the interface pointer, which may be null.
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

    /// <summary>The interface identifier for <see cref="global::Windows.Win32.Graphics.Direct3D11.ID3D11HullShader"/>.</summary>
    internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0x8E5C6061u, 0x628A, 0x4C8E, 0x82, 0x64, 0xBB, 0xE4, 0x5C, 0xB3, 0xD5, 0xDD);
}
