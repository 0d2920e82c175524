/*
 * Gives managed code access to a native Direct3D 11 vertex-shader object through a pointer-sized
 * struct that offers QueryInterface and the private-data methods. The span and in-parameter
 * overloads pin their arguments and pass them to the pointer-taking overloads of the same names
 * for the length of one call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;
using Windows.Win32.System.Com;

namespace Windows.Win32.Graphics.Direct3D11;

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
[global::System.Runtime.InteropServices.GuidAttribute("3B301D64-D678-4289-8897-22F8928B72F3")]
[global::System.Runtime.Versioning.SupportedOSPlatformAttribute("windows6.1")]
internal unsafe partial struct ID3D11VertexShader_unmanaged : global::Windows.Win32.IComIID
{
    /// <summary>
    /// Sole field, the pointer to the COM method table. The struct therefore matches the native
    /// object's layout and is only meaningful at that object's address.
    /// </summary>
    private void** lpVtbl;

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
        // Both pins end when the call returns. An empty span becomes a null buffer, which turns
        // the call into a size query whose result is written back to pDataSize.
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
        // Only guid needs pinning, since pData is already a raw native pointer and is passed
        // through unchanged.
        fixed (global::System.Guid* guid_local = &guid)
        {
            SetPrivateDataInterface(guid_local, pData);
        }
    }

    /// <summary>
    /// Equals the identifier in the GuidAttribute on this struct, written as the Guid constructor's
    /// parts; change both together or neither.
    /// </summary>
    internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0x3B301D64, 0xD678, 0x4289, 0x88, 0x97, 0x22, 0xF8, 0x92, 0x8B, 0x72, 0xF3);
}
