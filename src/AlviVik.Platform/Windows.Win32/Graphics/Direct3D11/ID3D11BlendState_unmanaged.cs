/*
 * Wraps a native Direct3D 11 blend-state interface as a struct holding only a vtable pointer, so a
 * pointer to the native object can be used as a pointer to this struct. The helper methods fix
 * managed arguments in memory and call pointer-based overloads of the same names. GetDesc fills a
 * caller's D3D11_BLEND_DESC, and QueryInterface bridges the queried pointer to a managed object,
 * releasing its raw reference itself.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Windows.Win32.System.Com;
using Windows.Win32;

namespace Windows.Win32.Graphics.Direct3D11;

[global::System.Runtime.InteropServices.Guid("75B68FAA-347D-4159-8F45-A0640F01CD9A")]
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Interoperability", "CA1401:P/Invokes should not be visible", Justification = "CsWin32 generated method")]
[global::System.Runtime.Versioning.SupportedOSPlatform("windows6.1")]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal unsafe partial struct ID3D11BlendState_unmanaged : IComIID
{
    /// <summary>
    /// The native object's first word is read as this field, so no field may be placed before it.
    /// </summary>
    private void** lpVtbl;

    /// <summary>
    /// On return, the raw pointer from the query has already been released and the caller holds
    /// only the managed object made from it. The caller must check the HRESULT, because a failed
    /// query leaves pv null and skips the release.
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
        // Both the guid and the span are pinned only for the native call. The size is read and
        // written through pDataSize, not taken from the span.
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
        // Sends pData.Length as the size, so an empty span gives 0 bytes and a null data pointer.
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
        fixed (
        Guid* _guid_FixedStatement_IdentifierName = &guid
        )
        {
            SetPrivateDataInterface(_guid_FixedStatement_IdentifierName, pData);
        }
    }

    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "CsWin32 generated method")]
    internal void GetDesc(out D3D11_BLEND_DESC pDesc)
    {
        // Pins the out parameter so the native call writes the description directly into the
        // caller's variable.
        fixed (
        D3D11_BLEND_DESC* _pDesc = &pDesc
        )
        {
            GetDesc(_pDesc);
        }
    }

    internal static readonly Guid IID_Guid = new(0x75B68FAA, 0x347D, 0x4159, 0x8F, 0x45, 0xA0, 0x64, 0x0F, 0x01, 0xCD, 0x9A);
}
