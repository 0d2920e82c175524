/*
 * Wraps the methods shared by DXGI device sub-objects: private data, the parent object and the
 * owning device. Private-data calls pin a Guid and a byte span. GetParent and GetDevice share one
 * pattern: resolve T's IID, pass it by address, convert the returned raw pointer to a managed T,
 * then release that pointer in finally. Each call stands alone, with no shared state.
 */
namespace Windows.Win32;

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal static class Graphics_Dxgi_IDXGIDeviceSubObject_Extensions
{
    /// <summary>
    /// Size is pData.Length as uint, so it cannot differ from the buffer. An empty span sends null.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void SetPrivateData(this Windows.Win32.Graphics.Dxgi.IDXGIDeviceSubObject @this, in global::System.Guid Name, global::System.ReadOnlySpan<byte> pData)
    {
        fixed (byte* _pData = &pData.GetPinnableReference())
        fixed (global::System.Guid* _Name = &Name)
        
            @this.SetPrivateData(_Name, (uint)pData.Length, _pData);
    }

    /// <summary>
    /// Only the Guid is pinned. The object, which may be null, goes to the interface method's
    /// marshalling.
    /// </summary>
    internal static unsafe void SetPrivateDataInterface(this Windows.Win32.Graphics.Dxgi.IDXGIDeviceSubObject @this, in global::System.Guid Name, [global::System.Runtime.InteropServices.Optional] global::System.Object? pUnknown)
    {
        fixed (global::System.Guid* _Name = &Name)
        
            @this.SetPrivateDataInterface(_Name, pUnknown);
    }

    /// <summary>
    /// pDataSize is an in/out value kept apart from the span, so the caller must keep it within
    /// pData.Length.
    /// </summary>
    internal static unsafe void GetPrivateData(this Windows.Win32.Graphics.Dxgi.IDXGIDeviceSubObject @this, in global::System.Guid Name, ref uint pDataSize, global::System.Span<byte> pData)
    {
        fixed (byte* _pData = &pData.GetPinnableReference())
        fixed (global::System.Guid* _Name = &Name)
        
            @this.GetPrivateData(_Name, ref pDataSize, _pData);
    }

    /// <summary>
    /// The cast to T throws if the converted object is another type. The raw pointer is still
    /// released in finally, so no reference from the native call is left held.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void GetParent<[global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields)]T>(this Windows.Win32.Graphics.Dxgi.IDXGIDeviceSubObject @this, out T ppParent) where T : class
    {
        void* _ppParent_local = default;
        try
        {
            global::System.Guid _iid = ComOrWinRTObjectMarshaller.GetIID<T>();
            @this.GetParent(&_iid, out _ppParent_local);
            ppParent = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)_ppParent_local);
        }
        finally
        {
            if (_ppParent_local != default)
            {
                global::System.Runtime.InteropServices.Marshal.Release((nint)_ppParent_local);
            }
        }
    }

    /// <summary>
    /// This follows the same IID, convert, cast and release steps as GetParent, but asks for the
    /// device that owns this sub-object.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void GetDevice<[global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields)]T>(this Windows.Win32.Graphics.Dxgi.IDXGIDeviceSubObject @this, out T ppDevice) where T : class
    {
        void* _ppDevice_local = default;
        try
        {
            global::System.Guid _iid = ComOrWinRTObjectMarshaller.GetIID<T>();
            @this.GetDevice(&_iid, out _ppDevice_local);
            ppDevice = (T)ComOrWinRTObjectMarshaller.ConvertToManaged((nint)_ppDevice_local);
        }
        finally
        {
            // The release runs only for a nonzero pointer, so a call that throws before writing
            // the pointer releases nothing.
            if (_ppDevice_local != default)
            {
                global::System.Runtime.InteropServices.Marshal.Release((nint)_ppDevice_local);
            }
        }
    }
}
