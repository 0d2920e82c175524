/*
 * Declares managed COM interop views of the Direct3D 11 video interfaces, so C# code can drive
 * hardware video decoding, video processing and content protection through vtable calls.
 * ID3D11VideoDevice is the factory: it lists decoder profiles and configurations and creates
 * decoders, processor enumerators, processors, views, crypto sessions and authenticated channels.
 * ID3D11VideoContext then takes those objects as arguments for per-frame work. A decoder frame is
 * opened, filled through driver buffers, submitted and closed. A processor is configured per
 * output and per stream before VideoProcessorBlt composes the streams into an output view. In each
 * interface the declaration order is the native vtable order, so members must not be reordered,
 * inserted or removed.
 */
namespace Windows.Win32.Graphics.Direct3D11
{
	/// <summary>
	/// The Guid attribute gives the interface ID the runtime passes to QueryInterface when it casts
	/// a COM object to this interface. InterfaceIsIUnknown means calls bind through the vtable
	/// only, with the slots after IUnknown's three filled in the order written below.
	/// SupportedOSPlatform makes the platform analyzer warn about calls that are not guarded by a
	/// Windows 8 or later check.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
	[global::System.Runtime.InteropServices.ComImport]
	[global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	[global::System.Runtime.InteropServices.Guid("61F21C45-3C0E-4A74-9CEA-67100D9AD5E4")]
	[global::System.Runtime.Versioning.SupportedOSPlatform("windows8.0")]
	internal interface ID3D11VideoContext : global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceChild
	{
		/// <summary>
		/// With InterfaceIsIUnknown, the runtime does not place inherited ID3D11DeviceChild members
		/// in this vtable, so the four device-child methods are declared again here and must stay
		/// first, in this order. PreserveSig keeps GetDevice a plain void call with no HRESULT
		/// translation. The out parameter receives a runtime wrapper for the owning device.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		void GetDevice( out global::Windows.Win32.Graphics.Direct3D11.ID3D11Device ppDevice);

		/// <summary>
		/// Without PreserveSig, the runtime turns a failing HRESULT into an exception. pDataSize
		/// goes both ways: it carries the buffer capacity in and the stored size back. Because
		/// pData is optional, a call with null can learn the size first, and a second call can pass
		/// a buffer of that size.
		/// </summary>
		unsafe void GetPrivateData( global::System.Guid* guid, ref uint pDataSize,  [global::System.Runtime.InteropServices.Optional] void* pData);

		/// <summary>
		/// Associates DataSize bytes at pData with the GUID key on the native object. The guid
		/// pointer must stay valid for the call, for example the address of a stack local.
		/// </summary>
		unsafe void SetPrivateData( global::System.Guid* guid,  uint DataSize,  [global::System.Runtime.InteropServices.Optional] void* pData);

		/// <summary>
		/// The value stored here is an interface rather than bytes: MarshalAs IUnknown makes the
		/// runtime pass the object's IUnknown pointer, and it wraps a managed object for COM first.
		/// </summary>
		unsafe void SetPrivateDataInterface( global::System.Guid* guid,  [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] [global::System.Runtime.InteropServices.Optional] object pData);

		/// <summary>
		/// Called between DecoderBeginFrame and DecoderEndFrame, this writes into ppBuffer a
		/// pointer to driver memory of pBufferSize bytes for the chosen buffer Type. The caller
		/// fills that memory and must call ReleaseDecoderBuffer with the same decoder and Type
		/// before submitting it.
		/// </summary>
		unsafe void GetDecoderBuffer( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoDecoder pDecoder,  global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_BUFFER_TYPE Type, out uint pBufferSize, void** ppBuffer);

		/// <summary>
		/// Returns the buffer obtained from GetDecoderBuffer to the driver, so the pointer received
		/// there must not be used after this call.
		/// </summary>
		void ReleaseDecoderBuffer( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoDecoder pDecoder,  global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_BUFFER_TYPE Type);

		/// <summary>
		/// Opens a frame whose decoded output goes to pView. Buffer get, release and submit calls
		/// for the frame follow, and DecoderEndFrame closes it. ContentKeySize is the byte length
		/// at the optional pContentKey, so zero with a null pointer passes no key.
		/// </summary>
		unsafe void DecoderBeginFrame( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoDecoder pDecoder,  global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoDecoderOutputView pView,  uint ContentKeySize,  [global::System.Runtime.InteropServices.Optional] void* pContentKey);

		/// <summary>
		/// Closes the frame opened by DecoderBeginFrame on the same decoder. Without PreserveSig, a
		/// failing HRESULT surfaces as an exception.
		/// </summary>
		void DecoderEndFrame( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoDecoder pDecoder);

		/// <summary>
		/// pBufferDesc points to NumBuffers consecutive descriptors. With three buffers filled for
		/// a frame, NumBuffers is 3 and the pointer addresses a three-element block, such as a
		/// stackalloc span.
		/// </summary>
		unsafe void SubmitDecoderBuffers( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoDecoder pDecoder,  uint NumBuffers,  global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_BUFFER_DESC* pBufferDesc);

		/// <summary>
		/// PreserveSig with an int return hands back the raw HRESULT, so a driver failure does not
		/// throw and the caller must test whether the result is negative. The in modifier passes
		/// the extension struct by reference.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		int DecoderExtension( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoDecoder pDecoder, in global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_EXTENSION pExtensionData);

		/// <summary>
		/// The output setters from here to VideoProcessorSetOutputStereoMode return void natively,
		/// which PreserveSig keeps, so they report no error. pRect is optional, so a null pointer
		/// can go with a false Enable.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorSetOutputTargetRect( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  global::Windows.Win32.Foundation.BOOL Enable,  [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Foundation.RECT* pRect);

		/// <summary>
		/// YCbCr says how the colour union is read: YCbCr components when true, RGBA when false.
		/// VideoProcessorGetOutputBackgroundColor returns both the flag and the colour, so the pair
		/// round-trips.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorSetOutputBackgroundColor( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  global::Windows.Win32.Foundation.BOOL YCbCr, global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_COLOR* pColor);

		/// <summary>
		/// The same colour space structure is set per stream by VideoProcessorSetStreamColorSpace,
		/// so the output and each input can differ.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorSetOutputColorSpace( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_COLOR_SPACE* pColorSpace);

		/// <summary>
		/// StreamIndex is read together with the fill mode and matters for the mode that takes
		/// alpha from a source stream. VideoProcessorGetOutputAlphaFillMode returns the pair
		/// together.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		void VideoProcessorSetOutputAlphaFillMode( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_ALPHA_FILL_MODE AlphaFillMode,  uint StreamIndex);

		/// <summary>
		/// Size is passed by value here, unlike the pointer forms used elsewhere, so it needs no
		/// fixed block or stack address.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		void VideoProcessorSetOutputConstriction( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  global::Windows.Win32.Foundation.BOOL Enable,  global::Windows.Win32.Foundation.SIZE Size);

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		void VideoProcessorSetOutputStereoMode( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  global::Windows.Win32.Foundation.BOOL Enable);

		/// <summary>
		/// pExtensionGuid selects a driver-defined extension, and DataSize is the byte length at
		/// pData. A failure comes back through the returned int rather than as an exception.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe int VideoProcessorSetOutputExtension( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, global::System.Guid* pExtensionGuid,  uint DataSize, void* pData);

		/// <summary>
		/// The getters mirror the setters above and write their results through caller pointers, so
		/// each pointer must address writable memory of the matching type, such as the address of a
		/// local BOOL or RECT.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorGetOutputTargetRect( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, global::Windows.Win32.Foundation.BOOL* Enabled, global::Windows.Win32.Foundation.RECT* pRect);

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorGetOutputBackgroundColor( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, global::Windows.Win32.Foundation.BOOL* pYCbCr, global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_COLOR* pColor);

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorGetOutputColorSpace( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_COLOR_SPACE* pColorSpace);

		/// <summary>
		/// Mixes a raw pointer for the fill mode with an out uint for the stream index. Both
		/// receive what VideoProcessorSetOutputAlphaFillMode last set, or the defaults if it was
		/// never called.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorGetOutputAlphaFillMode( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_ALPHA_FILL_MODE* pAlphaFillMode, out uint pStreamIndex);

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorGetOutputConstriction( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, global::Windows.Win32.Foundation.BOOL* pEnabled, global::Windows.Win32.Foundation.SIZE* pSize);

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorGetOutputStereoMode( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, global::Windows.Win32.Foundation.BOOL* pEnabled);

		/// <summary>
		/// Same contract as VideoProcessorSetOutputExtension, except the driver fills the DataSize
		/// bytes at pData. The int result must be checked.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe int VideoProcessorGetOutputExtension( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor, global::System.Guid* pExtensionGuid,  uint DataSize, void* pData);

		/// <summary>
		/// The stream setters from here are keyed by StreamIndex, the zero-based position of the
		/// stream in the array later passed to VideoProcessorBlt, so index 1 configures
		/// pStreams[1].
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		void VideoProcessorSetStreamFrameFormat( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex,  global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_FRAME_FORMAT FrameFormat);

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorSetStreamColorSpace( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex,  global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_COLOR_SPACE* pColorSpace);

		/// <summary>
		/// pCustomRate is optional and used with the custom rate mode, so the other modes can pass
		/// a null pointer. RepeatFrame chooses repeating frames over interpolating them when rates
		/// differ.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorSetStreamOutputRate( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex,  global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_OUTPUT_RATE OutputRate,  global::Windows.Win32.Foundation.BOOL RepeatFrame,  [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Graphics.Dxgi.Common.DXGI_RATIONAL* pCustomRate);

		/// <summary>
		/// The source rectangle crops the input and the destination rectangle places it in the
		/// output. A false Enable with a null pointer leaves the stream uncropped or unplaced.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorSetStreamSourceRect( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex,  global::Windows.Win32.Foundation.BOOL Enable,  [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Foundation.RECT* pRect);

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorSetStreamDestRect( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex,  global::Windows.Win32.Foundation.BOOL Enable,  [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Foundation.RECT* pRect);

		/// <summary>
		/// Alpha runs from 0.0 for transparent to 1.0 for opaque, and takes effect only when Enable
		/// is true.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		void VideoProcessorSetStreamAlpha( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex,  global::Windows.Win32.Foundation.BOOL Enable,  float Alpha);

		/// <summary>
		/// Count is the number of uint entries at pEntries. Because pEntries is optional, Count
		/// zero with a null pointer passes no entries.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorSetStreamPalette( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex,  uint Count, [global::System.Runtime.InteropServices.Optional] uint* pEntries);

		/// <summary>
		/// Each aspect ratio is a DXGI_RATIONAL of numerator over denominator, so a 4:3 shape is
		/// Numerator 4 and Denominator 3. Both pointers are optional for use with a false Enable.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorSetStreamPixelAspectRatio( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex,  global::Windows.Win32.Foundation.BOOL Enable,  [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Graphics.Dxgi.Common.DXGI_RATIONAL* pSourceAspectRatio,  [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Graphics.Dxgi.Common.DXGI_RATIONAL* pDestinationAspectRatio);

		/// <summary>
		/// With Enable true, Lower and Upper bound the keyed luma band. With 0.2 and 0.3, pixels
		/// whose luma falls inside that band become transparent.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		void VideoProcessorSetStreamLumaKey( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex,  global::Windows.Win32.Foundation.BOOL Enable,  float Lower,  float Upper);

		/// <summary>
		/// All stereo settings for one stream go in a single call. MonoOffset is an int, so it may
		/// be negative.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		void VideoProcessorSetStreamStereoFormat( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex,  global::Windows.Win32.Foundation.BOOL Enable,  global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_STEREO_FORMAT Format,  global::Windows.Win32.Foundation.BOOL LeftViewFrame0,  global::Windows.Win32.Foundation.BOOL BaseViewFrame0,  global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_STEREO_FLIP_MODE FlipMode,  int MonoOffset);

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		void VideoProcessorSetStreamAutoProcessingMode( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex,  global::Windows.Win32.Foundation.BOOL Enable);

		/// <summary>
		/// Filter picks one filter per call, and Level is its signed setting, so setting brightness
		/// and contrast takes two calls with different Filter values.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		void VideoProcessorSetStreamFilter( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex,  global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_FILTER Filter,  global::Windows.Win32.Foundation.BOOL Enable,  int Level);

		/// <summary>
		/// Per-stream form of the extension call, with the same raw HRESULT contract as
		/// VideoProcessorSetOutputExtension.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe int VideoProcessorSetStreamExtension( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex, global::System.Guid* pExtensionGuid,  uint DataSize, void* pData);

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorGetStreamFrameFormat( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex, global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_FRAME_FORMAT* pFrameFormat);

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorGetStreamColorSpace( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex, global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_COLOR_SPACE* pColorSpace);

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorGetStreamOutputRate( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex, global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_OUTPUT_RATE* pOutputRate, global::Windows.Win32.Foundation.BOOL* pRepeatFrame, global::Windows.Win32.Graphics.Dxgi.Common.DXGI_RATIONAL* pCustomRate);

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorGetStreamSourceRect( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex, global::Windows.Win32.Foundation.BOOL* pEnabled, global::Windows.Win32.Foundation.RECT* pRect);

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorGetStreamDestRect( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex, global::Windows.Win32.Foundation.BOOL* pEnabled, global::Windows.Win32.Foundation.RECT* pRect);

		/// <summary>
		/// The enabled flag comes back through a BOOL pointer and the alpha through an out float.
		/// One native call writes both.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorGetStreamAlpha( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex, global::Windows.Win32.Foundation.BOOL* pEnabled, out float pAlpha);

		/// <summary>
		/// Count, parameter 2 counting from zero, sets the number of palette entries. Out copies
		/// them back into pEntries after the call, so the array must hold at least Count elements.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		void VideoProcessorGetStreamPalette( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex,  uint Count, [global::System.Runtime.InteropServices.Out][global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPArray, SizeParamIndex=2)] uint[] pEntries);

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorGetStreamPixelAspectRatio( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex, global::Windows.Win32.Foundation.BOOL* pEnabled, global::Windows.Win32.Graphics.Dxgi.Common.DXGI_RATIONAL* pSourceAspectRatio, global::Windows.Win32.Graphics.Dxgi.Common.DXGI_RATIONAL* pDestinationAspectRatio);

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorGetStreamLumaKey( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex, global::Windows.Win32.Foundation.BOOL* pEnabled, out float pLower, out float pUpper);

		/// <summary>
		/// Reads back every argument of VideoProcessorSetStreamStereoFormat in one call, each
		/// through its own pointer or out parameter.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorGetStreamStereoFormat( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex, global::Windows.Win32.Foundation.BOOL* pEnable, global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_STEREO_FORMAT* pFormat, global::Windows.Win32.Foundation.BOOL* pLeftViewFrame0, global::Windows.Win32.Foundation.BOOL* pBaseViewFrame0, global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_STEREO_FLIP_MODE* pFlipMode, out int MonoOffset);

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorGetStreamAutoProcessingMode( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex, global::Windows.Win32.Foundation.BOOL* pEnabled);

		/// <summary>
		/// Filter is an input here: it selects which filter's state is read, and that filter's
		/// enabled flag and level come back.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorGetStreamFilter( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex,  global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_FILTER Filter, global::Windows.Win32.Foundation.BOOL* pEnabled, out int pLevel);

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe int VideoProcessorGetStreamExtension( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex, global::System.Guid* pExtensionGuid,  uint DataSize, void* pData);

		/// <summary>
		/// Composes the configured streams into pView. StreamCount, parameter 3 counting from zero,
		/// tells the marshaller how many entries of pStreams to pass. Two overlaid streams mean
		/// StreamCount 2 and a two-element array whose positions match the StreamIndex values set
		/// above. Without PreserveSig, a failing HRESULT throws.
		/// </summary>
		void VideoProcessorBlt( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessorOutputView pView,  uint OutputFrame,  uint StreamCount,  [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPArray, SizeParamIndex=3)] global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_STREAM[] pStreams);

		/// <summary>
		/// DataSize is the byte length at pData. A failing HRESULT throws.
		/// </summary>
		unsafe void NegotiateCryptoSessionKeyExchange( global::Windows.Win32.Graphics.Direct3D11.ID3D11CryptoSession pCryptoSession,  uint DataSize, void* pData);

		/// <summary>
		/// The native return is void, so nothing signals an error. IVSize is the byte length at the
		/// optional pIV, so zero with a null pointer passes no initialization vector.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void EncryptionBlt( global::Windows.Win32.Graphics.Direct3D11.ID3D11CryptoSession pCryptoSession,  global::Windows.Win32.Graphics.Direct3D11.ID3D11Texture2D pSrcSurface,  global::Windows.Win32.Graphics.Direct3D11.ID3D11Texture2D pDstSurface,  uint IVSize, [global::System.Runtime.InteropServices.Optional] void* pIV);

		/// <summary>
		/// Each optional pointer is paired with a size: ContentKeySize for pContentKey and IVSize
		/// for pIV. pEncryptedBlockInfo may also be null. The native return is void, so bad
		/// arguments produce no error.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void DecryptionBlt( global::Windows.Win32.Graphics.Direct3D11.ID3D11CryptoSession pCryptoSession,  global::Windows.Win32.Graphics.Direct3D11.ID3D11Texture2D pSrcSurface,  global::Windows.Win32.Graphics.Direct3D11.ID3D11Texture2D pDstSurface, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Graphics.Direct3D11.D3D11_ENCRYPTED_BLOCK_INFO* pEncryptedBlockInfo,  uint ContentKeySize, [global::System.Runtime.InteropServices.Optional] void* pContentKey,  uint IVSize, [global::System.Runtime.InteropServices.Optional] void* pIV);

		/// <summary>
		/// Begins a session key refresh and writes RandomNumberSize bytes to pRandomNumber.
		/// FinishSessionKeyRefresh on the same crypto session completes the refresh, so the two
		/// calls go in that order.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void StartSessionKeyRefresh( global::Windows.Win32.Graphics.Direct3D11.ID3D11CryptoSession pCryptoSession,  uint RandomNumberSize, void* pRandomNumber);

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		void FinishSessionKeyRefresh( global::Windows.Win32.Graphics.Direct3D11.ID3D11CryptoSession pCryptoSession);

		/// <summary>
		/// Writes KeySize bytes into the caller's buffer at pReadbackKey, which must hold at least
		/// that many bytes. A failing HRESULT throws.
		/// </summary>
		unsafe void GetEncryptionBltKey( global::Windows.Win32.Graphics.Direct3D11.ID3D11CryptoSession pCryptoSession,  uint KeySize, void* pReadbackKey);

		/// <summary>
		/// Uses the same sized byte buffer as NegotiateCryptoSessionKeyExchange, but for an
		/// authenticated channel rather than a crypto session.
		/// </summary>
		unsafe void NegotiateAuthenticatedChannelKeyExchange( global::Windows.Win32.Graphics.Direct3D11.ID3D11AuthenticatedChannel pChannel,  uint DataSize, void* pData);

		/// <summary>
		/// Input and output are separate buffers, each with its own byte size: a query structure
		/// goes in through pInput and the answer is written to pOutput.
		/// </summary>
		unsafe void QueryAuthenticatedChannel( global::Windows.Win32.Graphics.Direct3D11.ID3D11AuthenticatedChannel pChannel,  uint InputSize, void* pInput,  uint OutputSize, void* pOutput);

		/// <summary>
		/// The output is a fixed structure rather than a sized buffer, so only InputSize is passed.
		/// </summary>
		unsafe void ConfigureAuthenticatedChannel( global::Windows.Win32.Graphics.Direct3D11.ID3D11AuthenticatedChannel pChannel,  uint InputSize, void* pInput, global::Windows.Win32.Graphics.Direct3D11.D3D11_AUTHENTICATED_CONFIGURE_OUTPUT* pOutput);

		/// <summary>
		/// The rotation methods come after the content protection methods in declaration order,
		/// which matches their later vtable slots. Moving them up would shift every call that
		/// follows.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		void VideoProcessorSetStreamRotation( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex,  global::Windows.Win32.Foundation.BOOL Enable,  global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_ROTATION Rotation);

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void VideoProcessorGetStreamRotation( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor pVideoProcessor,  uint StreamIndex, global::Windows.Win32.Foundation.BOOL* pEnable, global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_ROTATION* pRotation);
	}
	/// <summary>
	/// The decoder created by ID3D11VideoDevice.CreateVideoDecoder is the object passed to the
	/// decoding calls of ID3D11VideoContext. Its own members only query it.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
	[global::System.Runtime.InteropServices.ComImport]
	[global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	[global::System.Runtime.InteropServices.Guid("3C9C5B51-995D-48D1-9B8D-FA5CAEDED65C")]
	[global::System.Runtime.Versioning.SupportedOSPlatform("windows8.0")]
	internal interface ID3D11VideoDecoder : global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceChild
	{
		/// <summary>
		/// As in the other interfaces here, the device-child members are repeated first so that
		/// this interface's own members land in the right vtable slots.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		void GetDevice( out global::Windows.Win32.Graphics.Direct3D11.ID3D11Device ppDevice);

		unsafe void GetPrivateData( global::System.Guid* guid, ref uint pDataSize,  [global::System.Runtime.InteropServices.Optional] void* pData);

		unsafe void SetPrivateData( global::System.Guid* guid,  uint DataSize,  [global::System.Runtime.InteropServices.Optional] void* pData);

		unsafe void SetPrivateDataInterface( global::System.Guid* guid,  [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] [global::System.Runtime.InteropServices.Optional] object pData);

		/// <summary>
		/// Writes the description and configuration the decoder was created with into two
		/// caller-supplied structs.
		/// </summary>
		unsafe void GetCreationParameters( global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_DESC* pVideoDesc, global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_CONFIG* pConfig);

		/// <summary>
		/// Writes the driver handle into a caller-supplied HANDLE.
		/// </summary>
		unsafe void GetDriverHandle( global::Windows.Win32.Foundation.HANDLE* pDriverHandle);
	}
	/// <summary>
	/// The view through which a decoder writes into a texture, used as the pView argument of
	/// DecoderBeginFrame. It lists two base interfaces, but its vtable still comes only from the
	/// members declared here.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
	[global::System.Runtime.InteropServices.ComImport]
	[global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	[global::System.Runtime.InteropServices.Guid("C2931AEA-2A85-4F20-860F-FBA1FD256E18")]
	[global::System.Runtime.Versioning.SupportedOSPlatform("windows8.0")]
	internal interface ID3D11VideoDecoderOutputView : global::Windows.Win32.Graphics.Direct3D11.ID3D11View, global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceChild
	{
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		void GetDevice( out global::Windows.Win32.Graphics.Direct3D11.ID3D11Device ppDevice);

		unsafe void GetPrivateData( global::System.Guid* guid, ref uint pDataSize,  [global::System.Runtime.InteropServices.Optional] void* pData);

		unsafe void SetPrivateData( global::System.Guid* guid,  uint DataSize,  [global::System.Runtime.InteropServices.Optional] void* pData);

		unsafe void SetPrivateDataInterface( global::System.Guid* guid,  [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] [global::System.Runtime.InteropServices.Optional] object pData);

		/// <summary>
		/// ID3D11View's GetResource follows the device-child members, so it is repeated here as
		/// well, ahead of this view's own GetDesc.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		void GetResource( out global::Windows.Win32.Graphics.Direct3D11.ID3D11Resource ppResource);

		/// <summary>
		/// The native return is void: the description is written through pDesc and no status comes
		/// back.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void GetDesc( global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_OUTPUT_VIEW_DESC* pDesc);
	}
	/// <summary>
	/// The factory for the video objects, obtained from a Direct3D 11 device by QueryInterface with
	/// this ID, which a cast of the device object performs. No base interface is listed.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
	[global::System.Runtime.InteropServices.ComImport]
	[global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	[global::System.Runtime.InteropServices.Guid("10EC4D5B-975A-4689-B9E4-D0AAC30FE333")]
	[global::System.Runtime.Versioning.SupportedOSPlatform("windows8.0")]
	internal interface ID3D11VideoDevice
	{
		/// <summary>
		/// pConfig is normally one of the configurations GetVideoDecoderConfig returns for the same
		/// pVideoDesc.
		/// </summary>
		unsafe void CreateVideoDecoder( global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_DESC* pVideoDesc, global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_CONFIG* pConfig, out global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoDecoder ppDecoder);

		/// <summary>
		/// Needs an enumerator from CreateVideoProcessorEnumerator. RateConversionIndex is a
		/// zero-based choice among that enumerator's rate conversion capabilities.
		/// </summary>
		void CreateVideoProcessor( global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessorEnumerator pEnum,  uint RateConversionIndex, out global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessor ppVideoProcessor);

		void CreateAuthenticatedChannel( global::Windows.Win32.Graphics.Direct3D11.D3D11_AUTHENTICATED_CHANNEL_TYPE ChannelType, out global::Windows.Win32.Graphics.Direct3D11.ID3D11AuthenticatedChannel ppAuthenticatedChannel);

		/// <summary>
		/// Takes three GUID pointers: the crypto type, an optional decoder profile, and a key
		/// exchange type such as one found by CheckCryptoKeyExchange.
		/// </summary>
		unsafe void CreateCryptoSession( global::System.Guid* pCryptoType, [global::System.Runtime.InteropServices.Optional] global::System.Guid* pDecoderProfile,  global::System.Guid* pKeyExchangeType, out global::Windows.Win32.Graphics.Direct3D11.ID3D11CryptoSession ppCryptoSession);

		/// <summary>
		/// The view comes back as a raw pointer to the unmanaged form rather than a runtime
		/// wrapper, so the caller holds a COM reference it must release itself. The Optional
		/// marking allows passing null for ppVDOVView.
		/// </summary>
		unsafe void CreateVideoDecoderOutputView( global::Windows.Win32.Graphics.Direct3D11.ID3D11Resource pResource,  global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_OUTPUT_VIEW_DESC* pDesc, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoDecoderOutputView_unmanaged** ppVDOVView);

		/// <summary>
		/// Uses the same raw pointer output as CreateVideoDecoderOutputView. pEnum is the
		/// enumerator describing the content the processor handles.
		/// </summary>
		unsafe void CreateVideoProcessorInputView( global::Windows.Win32.Graphics.Direct3D11.ID3D11Resource pResource,  global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessorEnumerator pEnum,  global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_INPUT_VIEW_DESC* pDesc, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessorInputView_unmanaged** ppVPIView);

		/// <summary>
		/// The view created here becomes the pView target of VideoProcessorBlt.
		/// </summary>
		unsafe void CreateVideoProcessorOutputView( global::Windows.Win32.Graphics.Direct3D11.ID3D11Resource pResource,  global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessorEnumerator pEnum,  global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_OUTPUT_VIEW_DESC* pDesc, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessorOutputView_unmanaged** ppVPOView);

		/// <summary>
		/// The enumerator it returns is needed by CreateVideoProcessor and by both processor view
		/// creators, so it is created before any of them.
		/// </summary>
		unsafe void CreateVideoProcessorEnumerator( global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_CONTENT_DESC* pDesc, out global::Windows.Win32.Graphics.Direct3D11.ID3D11VideoProcessorEnumerator ppEnum);

		/// <summary>
		/// PreserveSig with a uint return hands back the count itself, not an HRESULT. Valid
		/// indexes for GetVideoDecoderProfile run from zero to the count minus one, so a count of 3
		/// allows 0, 1 and 2.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		uint GetVideoDecoderProfileCount();

		/// <summary>
		/// Writes the profile GUID at Index into pDecoderProfile.
		/// </summary>
		unsafe void GetVideoDecoderProfile( uint Index, global::System.Guid* pDecoderProfile);

		/// <summary>
		/// Writes through pSupported whether the profile can decode into Format.
		/// </summary>
		unsafe void CheckVideoDecoderFormat( global::System.Guid* pDecoderProfile,  global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format, global::Windows.Win32.Foundation.BOOL* pSupported);

		/// <summary>
		/// Count-then-fetch: pCount gives how many configurations exist for pDesc, and
		/// GetVideoDecoderConfig reads each one by index with the same pDesc.
		/// </summary>
		unsafe void GetVideoDecoderConfigCount( global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_DESC* pDesc, out uint pCount);

		unsafe void GetVideoDecoderConfig( global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_DESC* pDesc,  uint Index, global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_DECODER_CONFIG* pConfig);

		/// <summary>
		/// Both GUID pointers are optional, so either can be null. The capabilities are written to
		/// pCaps.
		/// </summary>
		unsafe void GetContentProtectionCaps( [global::System.Runtime.InteropServices.Optional] global::System.Guid* pCryptoType, [global::System.Runtime.InteropServices.Optional] global::System.Guid* pDecoderProfile, global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_CONTENT_PROTECTION_CAPS* pCaps);

		/// <summary>
		/// Index walks the key exchange types supported for the crypto type, and each call writes
		/// one GUID to pKeyExchangeType.
		/// </summary>
		unsafe void CheckCryptoKeyExchange( global::System.Guid* pCryptoType, [global::System.Runtime.InteropServices.Optional] global::System.Guid* pDecoderProfile,  uint Index, global::System.Guid* pKeyExchangeType);

		unsafe void SetPrivateData( global::System.Guid* guid,  uint DataSize, [global::System.Runtime.InteropServices.Optional] void* pData);

		unsafe void SetPrivateDataInterface( global::System.Guid* guid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] [global::System.Runtime.InteropServices.Optional] object pData);
	}
	/// <summary>
	/// The processor created by CreateVideoProcessor and passed to the VideoProcessor methods of
	/// ID3D11VideoContext. The device-child members are again repeated first for the vtable.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
	[global::System.Runtime.InteropServices.ComImport]
	[global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	[global::System.Runtime.InteropServices.Guid("1D7B0652-185F-41C6-85CE-0C5BE3D4AE6C")]
	[global::System.Runtime.Versioning.SupportedOSPlatform("windows8.0")]
	internal interface ID3D11VideoProcessor : global::Windows.Win32.Graphics.Direct3D11.ID3D11DeviceChild
	{
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		void GetDevice( out global::Windows.Win32.Graphics.Direct3D11.ID3D11Device ppDevice);

		unsafe void GetPrivateData( global::System.Guid* guid, ref uint pDataSize,  [global::System.Runtime.InteropServices.Optional] void* pData);

		unsafe void SetPrivateData( global::System.Guid* guid,  uint DataSize,  [global::System.Runtime.InteropServices.Optional] void* pData);

		unsafe void SetPrivateDataInterface( global::System.Guid* guid,  [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] [global::System.Runtime.InteropServices.Optional] object pData);

		/// <summary>
		/// Writes, through pDesc, the content description the processor was created for.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void GetContentDesc( global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_CONTENT_DESC* pDesc);

		/// <summary>
		/// The native call returns nothing, so the capability structure written through pCaps is
		/// the only result.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		unsafe void GetRateConversionCaps( global::Windows.Win32.Graphics.Direct3D11.D3D11_VIDEO_PROCESSOR_RATE_CONVERSION_CAPS* pCaps);
	}
}
