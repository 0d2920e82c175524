/*
 * Adapts a video processor output view's private-data and description methods to managed
 * arguments, pinning each Guid, span and out struct for a single native call. GetDesc reads back
 * the output view desc the view was created with, the same struct type that
 * CreateVideoProcessorOutputView on the device accepts. No state is kept across calls.
 */
namespace Windows.Win32;

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal static class Graphics_Direct3D11_ID3D11VideoProcessorOutputView_Extensions
{
    /// <summary>
    /// Size is passed by reference alongside, not computed from, pData, so it must not exceed the
    /// span's length. An empty span becomes a null pointer.
    /// </summary>
    internal static unsafe void GetPrivateData(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessorOutputView @this, in global::System.Guid guid, ref uint pDataSize, [global::System.Runtime.InteropServices.Optional] global::System.Span<byte> pData)
    {
        fixed (byte* _pData = &pData.GetPinnableReference())
        fixed (global::System.Guid* _guid = &guid)
        
            @this.GetPrivateData(_guid, ref pDataSize, _pData);
    }

    /// <summary>
    /// Size is computed as pData.Length cast to uint. The priority attribute makes this overload
    /// win resolution.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void SetPrivateData(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessorOutputView @this, in global::System.Guid guid, [global::System.Runtime.InteropServices.Optional] global::System.ReadOnlySpan<byte> pData)
    {
        fixed (byte* _pData = &pData.GetPinnableReference())
        fixed (global::System.Guid* _guid = &guid)
        
            @this.SetPrivateData(_guid, (uint)pData.Length, _pData);
    }

    /// <summary>
    /// The Guid is pinned and the possibly null object is passed on to the interface method.
    /// </summary>
    internal static unsafe void SetPrivateDataInterface(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessorOutputView @this, in global::System.Guid guid, [global::System.Runtime.InteropServices.Optional] global::System.Object? pData)
    {
        fixed (global::System.Guid* _guid = &guid)
        
            @this.SetPrivateDataInterface(_guid, pData);
    }

    /// <summary>
    /// The native call fills the caller's desc in place through the pinned pointer.
    /// </summary>
    internal static unsafe void GetDesc(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessorOutputView @this, out Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_OUTPUT_VIEW_DESC pDesc)
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_OUTPUT_VIEW_DESC* _pDesc = &pDesc)
        
        {
            @this.GetDesc(_pDesc);
        }
    }
}
