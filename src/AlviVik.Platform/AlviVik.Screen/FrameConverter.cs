using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Direct3D;
using Windows.Win32.Graphics.Direct3D11;
using Windows.Win32.Graphics.Dxgi;
using Windows.Win32.Graphics.Dxgi.Common;
using AlviVik.Core.Screen;

namespace AlviVik.Screen;

/// <summary>
/// Converts a captured BGRA surface into the NV12 frame the encoder wants, on the display adapter.
/// </summary>
internal sealed class FrameConverter : IDisposable
{
    private readonly VideoSize _target;
    private readonly ID3D11Device _device;
    private readonly ID3D11DeviceContext _context;
    private readonly unsafe ID3D11DeviceContext_unmanaged* _ctx;
    private readonly ID3D11VideoDevice _videoDevice;
    private readonly ID3D11VideoContext _videoContext;
    private readonly nint _videoContextRaw;

    private ID3D11Texture2D? _output;
    private nint _outputRaw;
    private ID3D11Texture2D? _staging;
    private nint _stagingRaw;

    private ID3D11VideoProcessorOutputView? _outputView;
    private nint _outputViewRaw;

    private (int Width, int Height) _source;
    private ID3D11Texture2D? _input;
    private nint _inputRaw;
    private ID3D11VideoProcessorEnumerator? _enumerator;
    private ID3D11VideoProcessor? _processor;
    private nint _processorRaw;
    private ID3D11VideoProcessorInputView? _inputView;
    private nint _inputViewRaw;

    /// <summary>
    /// A device of its own, because the capture layer owns the device it composed the picture on.
    /// </summary>
    public unsafe FrameConverter(VideoSize target)
    {
        _target = target;

        // A null adapter with the hardware driver picks the default adapter. BGRA support lets the
        // device take BGRA surfaces, video support lets it be cast to the video device, and an
        // empty level list takes the default feature levels.
        PInvoke.D3D11CreateDevice(
                (IDXGIAdapter?)null,
                D3D_DRIVER_TYPE.D3D_DRIVER_TYPE_HARDWARE,
                default(HMODULE),
                D3D11_CREATE_DEVICE_FLAG.D3D11_CREATE_DEVICE_BGRA_SUPPORT |
                D3D11_CREATE_DEVICE_FLAG.D3D11_CREATE_DEVICE_VIDEO_SUPPORT,
                default(ReadOnlySpan<D3D_FEATURE_LEVEL>),
                PInvoke.D3D11_SDK_VERSION,
                out _device,
                out _context)
            .ThrowOnFailure();

        // Hardware encoders read surfaces on their own thread, so the device gets the lock every
        // multithreaded video object is meant to have.
        ((ID3D11Multithread)_context).SetMultithreadProtected(true);

        // A raw interface pointer kept next to the wrapper so methods can be called through it
        // directly; the call adds a reference, which Dispose gives back.
        _ctx = (ID3D11DeviceContext_unmanaged*)Marshal.GetComInterfaceForObject<ID3D11DeviceContext, ID3D11DeviceContext>(_context);
        _videoDevice = (ID3D11VideoDevice)_device;
        _videoContext = (ID3D11VideoContext)_context;
        _videoContextRaw = Marshal.GetComInterfaceForObject<ID3D11VideoContext, ID3D11VideoContext>(_videoContext);
    }

    public ID3D11Device Device => _device;

    /// <summary>
    /// The device's DXGI interface, owned by the caller, who releases it.  The encoder needs it
    /// to build the manager that lets it read the NV12 textures directly.
    /// </summary>
    public nint DxgiDevice() => Marshal.GetComInterfaceForObject<ID3D11Device, IDXGIDevice>(_device);

    public unsafe void Dispose()
    {
        ReleaseSource();
        Release(ref _output, ref _outputRaw);
        Release(ref _staging, ref _stagingRaw);
        // Raw pointers go before the wrappers they came from, and each pair only once, since both
        // hold a reference.
        Marshal.Release(_videoContextRaw);
        Marshal.Release((nint)_ctx);
        Marshal.ReleaseComObject(_videoContext);
        Marshal.ReleaseComObject(_videoDevice);
        Marshal.ReleaseComObject(_context);
        Marshal.ReleaseComObject(_device);
    }

    /// <summary>
    /// Anything built for one source belongs to that source's textures and rectangle, so the
    /// whole lot is thrown away together and rebuilt rather than patched.
    /// </summary>
    private void ReleaseSource()
    {
        if (_inputView is not null) { Marshal.Release(_inputViewRaw); Marshal.ReleaseComObject(_inputView); _inputView = null; }
        if (_processor is not null) { Marshal.Release(_processorRaw); Marshal.ReleaseComObject(_processor); _processor = null; }
        // The output view is dropped here while the output texture is kept, so it is rebuilt with
        // each new source.
        if (_outputView is not null) { Marshal.Release(_outputViewRaw); Marshal.ReleaseComObject(_outputView); _outputView = null; }
        Release(ref _input, ref _inputRaw);
        if (_enumerator is not null) { Marshal.ReleaseComObject(_enumerator); _enumerator = null; }
    }

    private static void Release(ref ID3D11Texture2D? texture, ref nint raw)
    {
        // Nothing to do if already released, so calling this twice is harmless; raw is zeroed so
        // no stale pointer remains.
        if (texture is null) return;
        Marshal.Release(raw);
        Marshal.ReleaseComObject(texture);
        texture = null;
        raw = 0;
    }

    private static D3D11_TEXTURE2D_DESC Desc(int width, int height, DXGI_FORMAT format,
        D3D11_USAGE usage, D3D11_BIND_FLAG bind, D3D11_CPU_ACCESS_FLAG cpu) => new()
    {
        Width = (uint)width,
        Height = (uint)height,
        MipLevels = 1,
        ArraySize = 1,
        Format = format,
        SampleDesc = new DXGI_SAMPLE_DESC { Count = 1, Quality = 0 },
        Usage = usage,
        BindFlags = bind,
        CPUAccessFlags = cpu,
    };

    /// <summary>
    /// The native video processor stream layout, declared here so it can be handed to the
    /// runtime by pointer.
    /// </summary>
    private struct Stream
    {
        public int Enable;
        public uint OutputIndex;
        public uint InputFrameOrField;
        public uint PastFrames;
        public uint FutureFrames;
        public nint PastSurfaces;
        public nint InputSurface;
        public nint FutureSurfaces;
        public nint PastSurfacesRight;
        public nint InputSurfaceRight;
        /// <summary>
        /// Field order and sizes must match the native stream layout exactly. Enable is an int
        /// because the native BOOL is four bytes, not a one-byte bool.
        /// </summary>
        public nint FutureSurfacesRight;
    }
}
