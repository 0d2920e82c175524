/*
 * Gives a DXGI device's private-data, parent and residency methods managed signatures. Private
 * data pins a Guid and a byte span for one call. GetParent resolves T's IID, converts the returned
 * pointer to a managed object, then releases the raw pointer in a finally block.
 * QueryResourceResidency checks that the resource array and status span agree before sending a
 * single count to the native call.
 */
namespace Windows.Win32;

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal static class Graphics_Dxgi_IDXGIDevice_Extensions
{
    /// <summary>
    /// The byte count is pData.Length. An empty span passes a null pointer with size 0.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void SetPrivateData(this Windows.Win32.Graphics.Dxgi.IDXGIDevice @this, in global::System.Guid Name, global::System.ReadOnlySpan<byte> pData)
    {
        fixed (byte* _pData = &pData.GetPinnableReference())
        fixed (global::System.Guid* _Name = &Name)
        
            @this.SetPrivateData(_Name, (uint)pData.Length, _pData);
    }

    internal static unsafe void SetPrivateDataInterface(this Windows.Win32.Graphics.Dxgi.IDXGIDevice @this, in global::System.Guid Name, [global::System.Runtime.InteropServices.Optional] global::System.Object? pUnknown)
    {
        fixed (global::System.Guid* _Name = &Name)
        
            @this.SetPrivateDataInterface(_Name, pUnknown);
    }

    /// <summary>
    /// The in/out size is passed apart from the span, so it must not exceed pData.Length.
    /// </summary>
    internal static unsafe void GetPrivateData(this Windows.Win32.Graphics.Dxgi.IDXGIDevice @this, in global::System.Guid Name, ref uint pDataSize, global::System.Span<byte> pData)
    {
        fixed (byte* _pData = &pData.GetPinnableReference())
        fixed (global::System.Guid* _Name = &Name)
        
            @this.GetPrivateData(_Name, ref pDataSize, _pData);
    }

    /// <summary>
    /// T's IID is passed by address to select the returned interface. The finally block releases
    /// the raw pointer whenever it is nonzero, even if conversion or the cast to T throws.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void GetParent<[global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields)]T>(this Windows.Win32.Graphics.Dxgi.IDXGIDevice @this, out T ppParent) where T : class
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
    /// One status entry corresponds to each resource. The span is pinned for the native call to
    /// write into, and an empty span pins to null.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void QueryResourceResidency(this Windows.Win32.Graphics.Dxgi.IDXGIDevice @this, global::System.Object[]? ppResources, global::System.Span<Windows.Win32.Graphics.Dxgi.DXGI_RESIDENCY> pResidencyStatus)
    {
        fixed (Windows.Win32.Graphics.Dxgi.DXGI_RESIDENCY* _pResidencyStatus = &pResidencyStatus.GetPinnableReference())
        {
            // Lengths are compared only when both an array and a non-empty span are present. For
            // example, 3 resources with 2 statuses throws ArgumentException, while 3 and 3 passes.
            if (ppResources != null && !pResidencyStatus.IsEmpty)
            {
                if ((ppResources?.Length ?? 0) != pResidencyStatus.Length)
                {
                    throw new global::System.ArgumentException();
                }
            }

            // The count is the span's length unless the span is empty, in which case the array
            // length is used, or 0 if the array is null. For example, 3 resources and an empty
            // span send 3 with a null pointer, and a null array with 4 statuses sends 4.
            @this.QueryResourceResidency(ppResources, _pResidencyStatus, (pResidencyStatus.IsEmpty) ? ((uint)(ppResources?.Length ?? 0)) : (uint)pResidencyStatus.Length);
        }
    }
}
