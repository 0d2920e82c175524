/*
 * Wraps a native Direct3D 11 compute-shader interface as a struct made only of the vtable pointer,
 * so native object pointers can be reinterpreted as pointers to this struct. Arguments are pinned
 * and forwarded to pointer-based overloads of the same names. QueryInterface returns a managed
 * object for a requested interface while releasing the raw pointer it received.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Windows.Win32.System.Com;
using Windows.Win32;
using Windows.Win32.Graphics.Direct3D11;

namespace Windows.Win32.Graphics.Direct3D11;

[global::System.Runtime.InteropServices.Guid("4F5B196E-C2BD-495E-BD01-1FDED38E4969")]
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Interoperability", "CA1401:P/Invokes should not be visible", Justification = "CsWin32 generated method")]
[global::System.Runtime.Versioning.SupportedOSPlatform("windows6.1")]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal unsafe partial struct ID3D11ComputeShader_unmanaged : IComIID
{
    /// <summary>
    /// The only field; the native object begins with this pointer, so the layout must not change.
    /// </summary>
    private void** lpVtbl;

    /// <summary>
    /// GetIID supplies the identifier for T, and after the pointer-based query ConvertToManaged
    /// wraps whatever came back. The finally block releases the raw pointer when it is non-null, so
    /// the release happens even if wrapping throws. The HRESULT is not checked here.
    /// </summary>
    internal HRESULT QueryInterface<[global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields)]T>(out T? ppvObject)
        where T : class
    {
        void* pv = null;
        try
        {
            Guid iid = ComOrWinRTObjectMarshaller.GetIID<T>();
            HRESULT __retVal = QueryInterface(&iid, &pv);
            ppvObject = (T?)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)pv);
            return __retVal;
        }
        finally
        {
            if (pv is not null)
            {
                global::System.Runtime.InteropServices.Marshal.Release((nint)pv);
            }
        }
    }

    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "CsWin32 generated method")]
    internal void GetPrivateData(in Guid guid, ref uint pDataSize, [Optional] global::System.Span<byte> pData)
    {
        // The destination span and the guid stay pinned only inside this block. The caller
        // supplies pDataSize, and an empty span becomes a null pointer.
        fixed (
        byte* _pData_Span_FixedStatement_IdentifierName = &pData.GetPinnableReference()
        )
        fixed (
        Guid* _guid_FixedStatement_IdentifierName = &guid
        )
        {
            GetPrivateData(_guid_FixedStatement_IdentifierName, ref pDataSize, (void*)_pData_Span_FixedStatement_IdentifierName);
        }

    }

    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "CsWin32 generated method")]
    internal void SetPrivateData(in Guid guid, [Optional] global::System.ReadOnlySpan<byte> pData)
    {
        // Passing the span's own length keeps size and data together, so an empty span gives 0 and
        // null.
        fixed (
        byte* _pData_ReadOnlySpan_FixedStatement_IdentifierName = &pData.GetPinnableReference()
        )
        fixed (
        Guid* _guid_FixedStatement_IdentifierName = &guid
        )
        {
            SetPrivateData(_guid_FixedStatement_IdentifierName, (uint)pData.Length, (void*)_pData_ReadOnlySpan_FixedStatement_IdentifierName);
        }

    }

    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "CsWin32 generated method")]
    internal void SetPrivateDataInterface(in Guid guid, [Optional] IUnknown* pData)
    {
        // Pins the guid alone, because pData is already a raw pointer.
        fixed (
        Guid* _guid_FixedStatement_IdentifierName = &guid
        )
        {
            SetPrivateDataInterface(_guid_FixedStatement_IdentifierName, pData);
        }
    }

    internal static readonly Guid IID_Guid = new(0x4F5B196E, 0xC2BD, 0x495E, 0xBD, 0x01, 0x1F, 0xDE, 0xD3, 0x8E, 0x49, 0x69);
}
