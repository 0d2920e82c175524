/*
 * Turns the video device's pointer-based factory and query methods into extension methods taking
 * in and out structs, Guids and spans. The decoder path is: pick a profile by index, check a
 * format against it with CheckVideoDecoderFormat, count the configs for a desc, read each config
 * by index, then pass the desc and one config to CreateVideoDecoder. The processor path runs from
 * CreateVideoProcessorEnumerator to the view methods that take that enumerator. Each wrapper only
 * pins its arguments for one native call.
 */
namespace Windows.Win32;

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal static class Graphics_Direct3D11_ID3D11VideoDevice_Extensions
{
    /// <summary>
    /// Both structs are pinned for the duration of the call. The new decoder arrives through the
    /// out parameter and carries the desc and config it was created with.
    /// </summary>
    internal static unsafe void CreateVideoDecoder(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoDevice @this, in Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_DESC pVideoDesc, in Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_CONFIG pConfig, out Windows.Win32.Graphics.Direct3D11.ID3D11VideoDecoder ppDecoder)
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_CONFIG* _pConfig = &pConfig)
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_DESC* _pVideoDesc = &pVideoDesc)
        {
            
            @this.CreateVideoDecoder(_pVideoDesc, _pConfig, out ppDecoder);
        }
    }

    /// <summary>
    /// null is passed for the view out-pointer, so this overload returns no view. Only whether the
    /// call completes is visible to the caller.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void CreateVideoDecoderOutputView(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoDevice @this, Windows.Win32.Graphics.Direct3D11.ID3D11Resource pResource, in Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_OUTPUT_VIEW_DESC pDesc)
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_OUTPUT_VIEW_DESC* _pDesc = &pDesc)
        {
            
            @this.CreateVideoDecoderOutputView(pResource, _pDesc, null);
        }
    }

    /// <summary>
    /// pEnum is passed as-is next to the pinned desc. As with the other view methods here, null
    /// stands in for the view out-pointer, so no input view object is returned.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void CreateVideoProcessorInputView(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoDevice @this, Windows.Win32.Graphics.Direct3D11.ID3D11Resource pResource, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessorEnumerator pEnum, in Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_INPUT_VIEW_DESC pDesc)
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_INPUT_VIEW_DESC* _pDesc = &pDesc)
        {
            
            @this.CreateVideoProcessorInputView(pResource, pEnum, _pDesc, null);
        }
    }

    /// <summary>
    /// This mirrors the input-view overload for output views: the desc is pinned, pEnum is passed
    /// through, and null replaces the view out-pointer.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void CreateVideoProcessorOutputView(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoDevice @this, Windows.Win32.Graphics.Direct3D11.ID3D11Resource pResource, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessorEnumerator pEnum, in Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_OUTPUT_VIEW_DESC pDesc)
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_OUTPUT_VIEW_DESC* _pDesc = &pDesc)
        {
            
            @this.CreateVideoProcessorOutputView(pResource, pEnum, _pDesc, null);
        }
    }

    /// <summary>
    /// The returned enumerator is what the view methods above expect as pEnum. It is built from the
    /// content desc pinned here.
    /// </summary>
    internal static unsafe void CreateVideoProcessorEnumerator(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoDevice @this, in Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_CONTENT_DESC pDesc, out Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessorEnumerator ppEnum)
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_CONTENT_DESC* _pDesc = &pDesc)
        
        {
            @this.CreateVideoProcessorEnumerator(_pDesc, out ppEnum);
        }
    }

    /// <summary>
    /// Index selects one decoder profile Guid. The native call writes it straight into
    /// pDecoderProfile through its pinned address, with no intermediate copy.
    /// </summary>
    internal static unsafe void GetVideoDecoderProfile(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoDevice @this, uint Index, out global::System.Guid pDecoderProfile)
    {
        fixed (global::System.Guid* _pDecoderProfile = &pDecoderProfile)
        {
            
            @this.GetVideoDecoderProfile(Index, _pDecoderProfile);
        }
    }

    /// <summary>
    /// pSupported is a Win32 BOOL, a 32-bit integer where any nonzero value means the format works
    /// with the given profile.
    /// </summary>
    internal static unsafe void CheckVideoDecoderFormat(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoDevice @this, in global::System.Guid pDecoderProfile, Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format, out Windows.Win32.Foundation.BOOL pSupported)
    {
        fixed (Windows.Win32.Foundation.BOOL* _pSupported = &pSupported)
        fixed (global::System.Guid* _pDecoderProfile = &pDecoderProfile)
        
        {
            @this.CheckVideoDecoderFormat(_pDecoderProfile, Format, _pSupported);
        }
    }

    /// <summary>
    /// pCount is the number of configs for this desc. GetVideoDecoderConfig takes indices 0 to
    /// pCount - 1 for the same desc; for example, a count of 3 allows indices 0, 1 and 2.
    /// </summary>
    internal static unsafe void GetVideoDecoderConfigCount(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoDevice @this, in Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_DESC pDesc, out uint pCount)
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_DESC* _pDesc = &pDesc)
        
        {
            @this.GetVideoDecoderConfigCount(_pDesc, out pCount);
        }
    }

    /// <summary>
    /// The desc must be the same one passed to GetVideoDecoderConfigCount, because Index is only
    /// meaningful against the count returned for that desc.
    /// </summary>
    internal static unsafe void GetVideoDecoderConfig(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoDevice @this, in Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_DESC pDesc, uint Index, out Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_CONFIG pConfig)
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_CONFIG* _pConfig = &pConfig)
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_DESC* _pDesc = &pDesc)
        
        {
            @this.GetVideoDecoderConfig(_pDesc, Index, _pConfig);
        }
    }

    /// <summary>
    /// The size passed on is pData.Length as uint. An empty span sends a null pointer with size 0.
    /// </summary>
    [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    internal static unsafe void SetPrivateData(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoDevice @this, in global::System.Guid guid, [global::System.Runtime.InteropServices.Optional] global::System.ReadOnlySpan<byte> pData)
    {
        fixed (byte* _pData = &pData.GetPinnableReference())
        fixed (global::System.Guid* _guid = &guid)
        
            @this.SetPrivateData(_guid, (uint)pData.Length, _pData);
    }

    /// <summary>
    /// Only the Guid needs pinning. The object reference is handed to the interface method's own
    /// marshalling, and null is allowed.
    /// </summary>
    internal static unsafe void SetPrivateDataInterface(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoDevice @this, in global::System.Guid guid, [global::System.Runtime.InteropServices.Optional] global::System.Object? pData)
    {
        fixed (global::System.Guid* _guid = &guid)
        
            @this.SetPrivateDataInterface(_guid, pData);
    }
}
