/*
 * Adds extension methods to the ID3D11VideoContext interface so callers can pass spans, arrays and
 * in, out or ref values instead of raw pointers and explicit counts. Each method pins its managed
 * arguments with fixed statements. It takes any element or byte count from the span or array
 * length, then forwards the pinned pointers to the interface member of the same name. The methods
 * share no state and need no call order among themselves. Each pin lasts only for the one
 * forwarded call, and methods returning int hand back the member's result unchanged.
 */
using global::System;

using global::System.Diagnostics;
using global::System.Diagnostics.CodeAnalysis;
using global::System.Runtime.CompilerServices;
using global::System.Runtime.InteropServices;
using global::System.Runtime.InteropServices.Marshalling;

namespace Windows.Win32;

/// <summary>
/// Static holder for the extension methods; being unsafe lets every body take addresses and pass
/// pointer types.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal static unsafe class Graphics_Direct3D11_ID3D11VideoContext_Extensions
{
    /// <summary>
    /// Pins the GUID and the optional buffer, then forwards them. The span's length is not passed,
    /// so pDataSize, taken by reference, is the only size the interface member sees, and any value
    /// the member writes there reaches the caller.
    /// </summary>
    internal static void GetPrivateData(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, in global::System.Guid guid, ref uint pDataSize, [Optional] global::System.Span<byte> pData)
    {
        // GetPinnableReference on an empty or default span returns a null reference, so omitting
        // pData sends a null pointer here.
        fixed (byte* pData1 = &pData.GetPinnableReference())
        fixed (global::System.Guid* _guid_local = &guid)
        {
            @this.GetPrivateData(_guid_local, ref pDataSize, pData1);
        }
    }

    /// <summary>
    /// Priority 1 makes overload resolution choose this span form over lower-priority overloads of
    /// the same name when both apply.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static void SetPrivateData(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, in global::System.Guid guid, [Optional] global::System.ReadOnlySpan<byte> pData)
    {
        fixed (byte* pData1 = &pData.GetPinnableReference())
        fixed (global::System.Guid* _guid_local = &guid)
        {
            // The byte count comes straight from the span: a 12-byte span forwards 12, and an
            // omitted span forwards 0 with a null pointer. Length is never negative, so the uint
            // cast cannot wrap.
            @this.SetPrivateData(_guid_local, (uint)pData.Length, pData1);
        }
    }

    /// <summary>
    /// Only the GUID needs pinning; the object argument is handed to the interface member
    /// unchanged.
    /// </summary>
    internal static void SetPrivateDataInterface(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, in global::System.Guid guid, [Optional] object pData)
    {
        fixed (global::System.Guid* _guid_local = &guid)
        {
            @this.SetPrivateDataInterface(_guid_local, pData);
        }
    }

    /// <summary>
    /// Pins the caller's ppBuffer variable and passes its address as void**, so the member writes
    /// the buffer pointer directly into it, while pBufferSize is filled through a plain out. The
    /// pin covers only that variable, not the memory the returned pointer refers to.
    /// </summary>
    internal static void GetDecoderBuffer(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoDecoder pDecoder, Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_BUFFER_TYPE Type, out uint pBufferSize, out void* ppBuffer)
    {
        fixed (void** _ppBuffer_local = &ppBuffer)
        {
            @this.GetDecoderBuffer(pDecoder, Type, out pBufferSize, _ppBuffer_local);
        }
    }

    /// <summary>
    /// The content key goes over as length plus pointer; omitting it sends length 0 and a null
    /// pointer.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static void DecoderBeginFrame(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoDecoder pDecoder, Windows.Win32.Graphics.Direct3D11.ID3D11VideoDecoderOutputView pView, [Optional] global::System.ReadOnlySpan<byte> pContentKey)
    {
        fixed (byte* pContentKey1 = &pContentKey.GetPinnableReference())
        {
            @this.DecoderBeginFrame(pDecoder, pView, (uint)pContentKey.Length, pContentKey1);
        }
    }

    /// <summary>
    /// The descriptor count comes from the span. Three descriptors, for example, forward count 3
    /// and a pointer to the first, and the member reads the rest contiguously from there.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static void SubmitDecoderBuffers(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoDecoder pDecoder, global::System.ReadOnlySpan<Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_BUFFER_DESC> pBufferDesc)
    {
        // Pinning the first element keeps the whole span in place, so every descriptor stays
        // reachable through the one pointer during the call.
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_BUFFER_DESC* pBufferDesc1 = &pBufferDesc.GetPinnableReference())
        {
            @this.SubmitDecoderBuffers(pDecoder, (uint)pBufferDesc.Length, pBufferDesc1);
        }
    }

    /// <summary>
    /// Pins the caller's color struct and passes its address; YCbCr goes through by value beside
    /// it.
    /// </summary>
    internal static void VideoProcessorSetOutputBackgroundColor(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, Windows.Win32.Foundation.BOOL YCbCr, in Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_COLOR pColor)
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_COLOR* _pColor_local = &pColor)
        {
            @this.VideoProcessorSetOutputBackgroundColor(pVideoProcessor, YCbCr, _pColor_local);
        }
    }

    /// <summary>
    /// Same pattern with the color-space struct: the in reference is pinned and its address
    /// forwarded.
    /// </summary>
    internal static void VideoProcessorSetOutputColorSpace(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, in Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_COLOR_SPACE pColorSpace)
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_COLOR_SPACE* _pColorSpace_local = &pColorSpace)
        {
            @this.VideoProcessorSetOutputColorSpace(pVideoProcessor, _pColorSpace_local);
        }
    }

    /// <summary>
    /// Unlike the span methods, the data is a raw pointer with a caller-supplied DataSize, so the
    /// caller must keep that buffer valid and correctly sized. Only the extension GUID is pinned
    /// here.
    /// </summary>
    internal static int VideoProcessorSetOutputExtension(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, in global::System.Guid pExtensionGuid, uint DataSize, void* pData)
    {
        fixed (global::System.Guid* _pExtensionGuid_local = &pExtensionGuid)
        {
            return @this.VideoProcessorSetOutputExtension(pVideoProcessor, _pExtensionGuid_local, DataSize, pData);
        }
    }

    /// <summary>
    /// Both outputs are pinned and the member writes through their addresses. The pinning order
    /// differs from the argument order, which does not matter because both pins are held for the
    /// whole call.
    /// </summary>
    internal static void VideoProcessorGetOutputTargetRect(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, out Windows.Win32.Foundation.BOOL Enabled, out Windows.Win32.Foundation.RECT pRect)
    {
        fixed (Windows.Win32.Foundation.RECT* _pRect_local = &pRect)
        fixed (Windows.Win32.Foundation.BOOL* _Enabled_local = &Enabled)
        {
            @this.VideoProcessorGetOutputTargetRect(pVideoProcessor, _Enabled_local, _pRect_local);
        }
    }

    /// <summary>
    /// Pins the two out variables so the member fills the YCbCr flag and the color in place.
    /// </summary>
    internal static void VideoProcessorGetOutputBackgroundColor(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, out Windows.Win32.Foundation.BOOL pYCbCr, out Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_COLOR pColor)
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_COLOR* _pColor_local = &pColor)
        fixed (Windows.Win32.Foundation.BOOL* _pYCbCr_local = &pYCbCr)
        {
            @this.VideoProcessorGetOutputBackgroundColor(pVideoProcessor, _pYCbCr_local, _pColor_local);
        }
    }

    /// <summary>
    /// Pins the out struct so the member writes the color space straight into the caller's
    /// variable.
    /// </summary>
    internal static void VideoProcessorGetOutputColorSpace(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, out Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_COLOR_SPACE pColorSpace)
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_COLOR_SPACE* _pColorSpace_local = &pColorSpace)
        {
            @this.VideoProcessorGetOutputColorSpace(pVideoProcessor, _pColorSpace_local);
        }
    }

    /// <summary>
    /// The fill-mode enum is pinned and passed by pointer, while pStreamIndex goes through as a
    /// plain out, matching how the member declares each parameter.
    /// </summary>
    internal static void VideoProcessorGetOutputAlphaFillMode(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, out Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_ALPHA_FILL_MODE pAlphaFillMode, out uint pStreamIndex)
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_ALPHA_FILL_MODE* _pAlphaFillMode_local = &pAlphaFillMode)
        {
            @this.VideoProcessorGetOutputAlphaFillMode(pVideoProcessor, _pAlphaFillMode_local, out pStreamIndex);
        }
    }

    /// <summary>
    /// Two pinned outputs: the member fills the enabled flag and the size.
    /// </summary>
    internal static void VideoProcessorGetOutputConstriction(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, out Windows.Win32.Foundation.BOOL pEnabled, out Windows.Win32.Foundation.SIZE pSize)
    {
        fixed (Windows.Win32.Foundation.SIZE* _pSize_local = &pSize)
        fixed (Windows.Win32.Foundation.BOOL* _pEnabled_local = &pEnabled)
        {
            @this.VideoProcessorGetOutputConstriction(pVideoProcessor, _pEnabled_local, _pSize_local);
        }
    }

    /// <summary>
    /// A single pinned BOOL receives the output stereo setting.
    /// </summary>
    internal static void VideoProcessorGetOutputStereoMode(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, out Windows.Win32.Foundation.BOOL pEnabled)
    {
        fixed (Windows.Win32.Foundation.BOOL* _pEnabled_local = &pEnabled)
        {
            @this.VideoProcessorGetOutputStereoMode(pVideoProcessor, _pEnabled_local);
        }
    }

    /// <summary>
    /// The span is the receive buffer, and its length is the capacity forwarded: a 32-byte span
    /// passes 32. The member's int result is returned as is.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static int VideoProcessorGetOutputExtension(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, in global::System.Guid pExtensionGuid, global::System.Span<byte> pData)
    {
        fixed (byte* pData1 = &pData.GetPinnableReference())
        fixed (global::System.Guid* _pExtensionGuid_local = &pExtensionGuid)
        {
            return @this.VideoProcessorGetOutputExtension(pVideoProcessor, _pExtensionGuid_local, (uint)pData.Length, pData1);
        }
    }

    /// <summary>
    /// Pins the color-space struct for the chosen stream index and forwards its address.
    /// </summary>
    internal static void VideoProcessorSetStreamColorSpace(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, uint StreamIndex, in Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_COLOR_SPACE pColorSpace)
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_COLOR_SPACE* _pColorSpace_local = &pColorSpace)
        {
            @this.VideoProcessorSetStreamColorSpace(pVideoProcessor, StreamIndex, _pColorSpace_local);
        }
    }

    /// <summary>
    /// The palette count equals the span length; an empty span forwards 0 entries and a null
    /// pointer.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static void VideoProcessorSetStreamPalette(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, uint StreamIndex, [Optional] global::System.ReadOnlySpan<uint> pEntries)
    {
        fixed (uint* pEntries1 = &pEntries.GetPinnableReference())
        {
            @this.VideoProcessorSetStreamPalette(pVideoProcessor, StreamIndex, (uint)pEntries.Length, pEntries1);
        }
    }

    /// <summary>
    /// As for the output extension, the caller supplies both the raw data pointer and DataSize, and
    /// only the GUID is pinned. The int result is passed back unchanged.
    /// </summary>
    internal static int VideoProcessorSetStreamExtension(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, uint StreamIndex, in global::System.Guid pExtensionGuid, uint DataSize, void* pData)
    {
        fixed (global::System.Guid* _pExtensionGuid_local = &pExtensionGuid)
        {
            return @this.VideoProcessorSetStreamExtension(pVideoProcessor, StreamIndex, _pExtensionGuid_local, DataSize, pData);
        }
    }

    /// <summary>
    /// Pins the out enum so the member writes the stream's frame format in place.
    /// </summary>
    internal static void VideoProcessorGetStreamFrameFormat(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, uint StreamIndex, out Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_FRAME_FORMAT pFrameFormat)
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_FRAME_FORMAT* _pFrameFormat_local = &pFrameFormat)
        {
            @this.VideoProcessorGetStreamFrameFormat(pVideoProcessor, StreamIndex, _pFrameFormat_local);
        }
    }

    /// <summary>
    /// Pins the out struct so the member writes the stream's color space in place.
    /// </summary>
    internal static void VideoProcessorGetStreamColorSpace(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, uint StreamIndex, out Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_COLOR_SPACE pColorSpace)
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_COLOR_SPACE* _pColorSpace_local = &pColorSpace)
        {
            @this.VideoProcessorGetStreamColorSpace(pVideoProcessor, StreamIndex, _pColorSpace_local);
        }
    }

    /// <summary>
    /// Three outputs are pinned at once, and the member fills the rate, the repeat flag and the
    /// custom rational in one call.
    /// </summary>
    internal static void VideoProcessorGetStreamOutputRate(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, uint StreamIndex, out Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_OUTPUT_RATE pOutputRate, out Windows.Win32.Foundation.BOOL pRepeatFrame, out Windows.Win32.Graphics.Dxgi.Common.DXGI_RATIONAL pCustomRate)
    {
        fixed (Windows.Win32.Graphics.Dxgi.Common.DXGI_RATIONAL* _pCustomRate_local = &pCustomRate)
        fixed (Windows.Win32.Foundation.BOOL* _pRepeatFrame_local = &pRepeatFrame)
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_OUTPUT_RATE* _pOutputRate_local = &pOutputRate)
        {
            @this.VideoProcessorGetStreamOutputRate(pVideoProcessor, StreamIndex, _pOutputRate_local, _pRepeatFrame_local, _pCustomRate_local);
        }
    }

    /// <summary>
    /// Two pinned outputs, the enabled flag and the source rectangle, for the given stream.
    /// </summary>
    internal static void VideoProcessorGetStreamSourceRect(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, uint StreamIndex, out Windows.Win32.Foundation.BOOL pEnabled, out Windows.Win32.Foundation.RECT pRect)
    {
        fixed (Windows.Win32.Foundation.RECT* _pRect_local = &pRect)
        fixed (Windows.Win32.Foundation.BOOL* _pEnabled_local = &pEnabled)
        {
            @this.VideoProcessorGetStreamSourceRect(pVideoProcessor, StreamIndex, _pEnabled_local, _pRect_local);
        }
    }

    /// <summary>
    /// Same shape as the source-rect getter, but it calls the destination-rect member.
    /// </summary>
    internal static void VideoProcessorGetStreamDestRect(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, uint StreamIndex, out Windows.Win32.Foundation.BOOL pEnabled, out Windows.Win32.Foundation.RECT pRect)
    {
        fixed (Windows.Win32.Foundation.RECT* _pRect_local = &pRect)
        fixed (Windows.Win32.Foundation.BOOL* _pEnabled_local = &pEnabled)
        {
            @this.VideoProcessorGetStreamDestRect(pVideoProcessor, StreamIndex, _pEnabled_local, _pRect_local);
        }
    }

    /// <summary>
    /// Only the BOOL is pinned; pAlpha is forwarded as a plain out float.
    /// </summary>
    internal static void VideoProcessorGetStreamAlpha(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, uint StreamIndex, out Windows.Win32.Foundation.BOOL pEnabled, out float pAlpha)
    {
        fixed (Windows.Win32.Foundation.BOOL* _pEnabled_local = &pEnabled)
        {
            @this.VideoProcessorGetStreamAlpha(pVideoProcessor, StreamIndex, _pEnabled_local, out pAlpha);
        }
    }

    /// <summary>
    /// Nothing is pinned here. The array goes to the member as is, which fills it. A null array
    /// forwards count 0, and otherwise the count equals the array length, so a 16-entry array
    /// forwards 16.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static void VideoProcessorGetStreamPalette(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, uint StreamIndex, uint[] pEntries)
    {
        @this.VideoProcessorGetStreamPalette(pVideoProcessor, StreamIndex, (uint)(pEntries != null ? pEntries.Length : 0), pEntries);
    }

    /// <summary>
    /// Three pinned outputs: the enabled flag and the source and destination aspect ratios.
    /// </summary>
    internal static void VideoProcessorGetStreamPixelAspectRatio(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, uint StreamIndex, out Windows.Win32.Foundation.BOOL pEnabled, out Windows.Win32.Graphics.Dxgi.Common.DXGI_RATIONAL pSourceAspectRatio, out Windows.Win32.Graphics.Dxgi.Common.DXGI_RATIONAL pDestinationAspectRatio)
    {
        fixed (Windows.Win32.Graphics.Dxgi.Common.DXGI_RATIONAL* _pDestinationAspectRatio_local = &pDestinationAspectRatio)
        fixed (Windows.Win32.Graphics.Dxgi.Common.DXGI_RATIONAL* _pSourceAspectRatio_local = &pSourceAspectRatio)
        fixed (Windows.Win32.Foundation.BOOL* _pEnabled_local = &pEnabled)
        {
            @this.VideoProcessorGetStreamPixelAspectRatio(pVideoProcessor, StreamIndex, _pEnabled_local, _pSourceAspectRatio_local, _pDestinationAspectRatio_local);
        }
    }

    /// <summary>
    /// Only the BOOL is pinned; the lower and upper bounds come back through plain outs.
    /// </summary>
    internal static void VideoProcessorGetStreamLumaKey(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, uint StreamIndex, out Windows.Win32.Foundation.BOOL pEnabled, out float pLower, out float pUpper)
    {
        fixed (Windows.Win32.Foundation.BOOL* _pEnabled_local = &pEnabled)
        {
            @this.VideoProcessorGetStreamLumaKey(pVideoProcessor, StreamIndex, _pEnabled_local, out pLower, out pUpper);
        }
    }

    /// <summary>
    /// Five outputs are pinned and passed by address, while MonoOffset is forwarded as a plain out
    /// int. All pins stay active until the single call returns.
    /// </summary>
    internal static void VideoProcessorGetStreamStereoFormat(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, uint StreamIndex, out Windows.Win32.Foundation.BOOL pEnable, out Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_STEREO_FORMAT pFormat, out Windows.Win32.Foundation.BOOL pLeftViewFrame0, out Windows.Win32.Foundation.BOOL pBaseViewFrame0, out Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_STEREO_FLIP_MODE pFlipMode, out int MonoOffset)
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_STEREO_FLIP_MODE* _pFlipMode_local = &pFlipMode)
        fixed (Windows.Win32.Foundation.BOOL* _pBaseViewFrame0_local = &pBaseViewFrame0)
        fixed (Windows.Win32.Foundation.BOOL* _pLeftViewFrame0_local = &pLeftViewFrame0)
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_STEREO_FORMAT* _pFormat_local = &pFormat)
        fixed (Windows.Win32.Foundation.BOOL* _pEnable_local = &pEnable)
        {
            @this.VideoProcessorGetStreamStereoFormat(pVideoProcessor, StreamIndex, _pEnable_local, _pFormat_local, _pLeftViewFrame0_local, _pBaseViewFrame0_local, _pFlipMode_local, out MonoOffset);
        }
    }

    /// <summary>
    /// A single pinned BOOL receives the stream's auto-processing setting.
    /// </summary>
    internal static void VideoProcessorGetStreamAutoProcessingMode(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, uint StreamIndex, out Windows.Win32.Foundation.BOOL pEnabled)
    {
        fixed (Windows.Win32.Foundation.BOOL* _pEnabled_local = &pEnabled)
        {
            @this.VideoProcessorGetStreamAutoProcessingMode(pVideoProcessor, StreamIndex, _pEnabled_local);
        }
    }

    /// <summary>
    /// The Filter value selects what is queried. Only the enabled flag is pinned, and the level
    /// returns through a plain out.
    /// </summary>
    internal static void VideoProcessorGetStreamFilter(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, uint StreamIndex, Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_FILTER Filter, out Windows.Win32.Foundation.BOOL pEnabled, out int pLevel)
    {
        fixed (Windows.Win32.Foundation.BOOL* _pEnabled_local = &pEnabled)
        {
            @this.VideoProcessorGetStreamFilter(pVideoProcessor, StreamIndex, Filter, _pEnabled_local, out pLevel);
        }
    }

    /// <summary>
    /// The span's length is forwarded as the buffer capacity for the stream extension data, and the
    /// int result is returned unchanged.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static int VideoProcessorGetStreamExtension(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, uint StreamIndex, in global::System.Guid pExtensionGuid, global::System.Span<byte> pData)
    {
        fixed (byte* pData1 = &pData.GetPinnableReference())
        fixed (global::System.Guid* _pExtensionGuid_local = &pExtensionGuid)
        {
            return @this.VideoProcessorGetStreamExtension(pVideoProcessor, StreamIndex, _pExtensionGuid_local, (uint)pData.Length, pData1);
        }
    }

    /// <summary>
    /// The stream array is handed over without pinning here. A null array forwards count 0, and
    /// otherwise its length, so two streams forward 2.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static void VideoProcessorBlt(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessorOutputView pView, uint OutputFrame, Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_STREAM[] pStreams)
    {
        @this.VideoProcessorBlt(pVideoProcessor, pView, OutputFrame, (uint)(pStreams != null ? pStreams.Length : 0), pStreams);
    }

    /// <summary>
    /// Takes a writable span, so the member may write back into the same bytes it is given; the
    /// length sent is the span's length.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static void NegotiateCryptoSessionKeyExchange(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11CryptoSession pCryptoSession, global::System.Span<byte> pData)
    {
        fixed (byte* pData1 = &pData.GetPinnableReference())
        {
            @this.NegotiateCryptoSessionKeyExchange(pCryptoSession, (uint)pData.Length, pData1);
        }
    }

    /// <summary>
    /// The IV span is optional and writable; omitting it forwards length 0 and a null pointer.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static void EncryptionBlt(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11CryptoSession pCryptoSession, Windows.Win32.Graphics.Direct3D11.ID3D11Texture2D pSrcSurface, Windows.Win32.Graphics.Direct3D11.ID3D11Texture2D pDstSurface, [Optional] global::System.Span<byte> pIV)
    {
        fixed (byte* pIV1 = &pIV.GetPinnableReference())
        {
            @this.EncryptionBlt(pCryptoSession, pSrcSurface, pDstSurface, (uint)pIV.Length, pIV1);
        }
    }

    /// <summary>
    /// Pins the random-number buffer and forwards its length and address.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static void StartSessionKeyRefresh(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11CryptoSession pCryptoSession, global::System.Span<byte> pRandomNumber)
    {
        fixed (byte* pRandomNumber1 = &pRandomNumber.GetPinnableReference())
        {
            @this.StartSessionKeyRefresh(pCryptoSession, (uint)pRandomNumber.Length, pRandomNumber1);
        }
    }

    /// <summary>
    /// The span is the buffer the key is read back into, and its length is the size passed to the
    /// member.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static void GetEncryptionBltKey(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11CryptoSession pCryptoSession, global::System.Span<byte> pReadbackKey)
    {
        fixed (byte* pReadbackKey1 = &pReadbackKey.GetPinnableReference())
        {
            @this.GetEncryptionBltKey(pCryptoSession, (uint)pReadbackKey.Length, pReadbackKey1);
        }
    }

    /// <summary>
    /// As with the crypto-session exchange, the writable span supplies both length and pointer.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static void NegotiateAuthenticatedChannelKeyExchange(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11AuthenticatedChannel pChannel, global::System.Span<byte> pData)
    {
        fixed (byte* pData1 = &pData.GetPinnableReference())
        {
            @this.NegotiateAuthenticatedChannelKeyExchange(pChannel, (uint)pData.Length, pData1);
        }
    }

    /// <summary>
    /// Input and output sizes come from their own spans: a 16-byte input with a 64-byte output
    /// forwards 16, the input pointer, 64, then the output pointer. Empty spans become null
    /// pointers with length 0.
    /// </summary>
    internal static void QueryAuthenticatedChannel(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11AuthenticatedChannel pChannel, global::System.ReadOnlySpan<byte> pInput, global::System.Span<byte> pOutput)
    {
        fixed (byte* pOutput1 = &pOutput.GetPinnableReference())
        fixed (byte* pInput1 = &pInput.GetPinnableReference())
        {
            @this.QueryAuthenticatedChannel(pChannel, (uint)pInput.Length, pInput1, (uint)pOutput.Length, pOutput1);
        }
    }

    /// <summary>
    /// The input length comes from the span, and the fixed-size output struct is pinned so the
    /// member writes it in place.
    /// </summary>
    [OverloadResolutionPriority(1)]
    internal static void ConfigureAuthenticatedChannel(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11AuthenticatedChannel pChannel, global::System.ReadOnlySpan<byte> pInput, out Windows.Win32.Graphics.Direct3D11.D3D11_AUTHENTICATED_CONFIGURE_OUTPUT pOutput)
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_AUTHENTICATED_CONFIGURE_OUTPUT* _pOutput_local = &pOutput)
        fixed (byte* pInput1 = &pInput.GetPinnableReference())
        {
            @this.ConfigureAuthenticatedChannel(pChannel, (uint)pInput.Length, pInput1, _pOutput_local);
        }
    }

    /// <summary>
    /// Two pinned outputs, the enable flag and the rotation enum, for the given stream.
    /// </summary>
    internal static void VideoProcessorGetStreamRotation(this Windows.Win32.Graphics.Direct3D11.ID3D11VideoContext @this, Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, uint StreamIndex, out Windows.Win32.Foundation.BOOL pEnable, out Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_ROTATION pRotation)
    {
        fixed (Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_ROTATION* _pRotation_local = &pRotation)
        fixed (Windows.Win32.Foundation.BOOL* _pEnable_local = &pEnable)
        {
            @this.VideoProcessorGetStreamRotation(pVideoProcessor, StreamIndex, _pEnable_local, _pRotation_local);
        }
    }
}
