// Stand-in for the Windows interop that Microsoft.Windows.CsWin32 generates from the Win32
// metadata; the generator is not served here. Declares, in CsWin32's shape and namespace, only
// the Windows.Win32.PInvoke members the project's interop files use: Direct3D 11 device creation
// and the Media Foundation factories and attribute keys. The functions bind to the Windows DLLs,
// so they run on Windows only; the recorder uses other stand-ins off Windows.

using global::System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Direct3D;
using Windows.Win32.Graphics.Direct3D11;
using Windows.Win32.Graphics.Dxgi;
using Windows.Win32.Media.MediaFoundation;

namespace Windows.Win32
{
    internal static partial class PInvoke
    {
        internal const uint D3D11_SDK_VERSION = 7;

        internal static readonly Guid MFMediaType_Audio = new("73647561-0000-0010-8000-00AA00389B71");
        internal static readonly Guid MFMediaType_Video = new("73646976-0000-0010-8000-00AA00389B71");
        internal static readonly Guid MFAudioFormat_AAC = new("00001610-0000-0010-8000-00AA00389B71");
        internal static readonly Guid MFAudioFormat_PCM = new("00000001-0000-0010-8000-00AA00389B71");
        internal static readonly Guid MFVideoFormat_H264 = new("34363248-0000-0010-8000-00AA00389B71");
        internal static readonly Guid MFVideoFormat_NV12 = new("3231564E-0000-0010-8000-00AA00389B71");
        internal static readonly Guid MFTranscodeContainerType_MPEG4 = new("DC6CD05D-B9D0-40EF-BD35-FA622C1AB28A");
        internal static readonly Guid MF_TRANSCODE_CONTAINERTYPE = new("150FF23F-4ABC-478B-AC4F-E1916FBA1CCA");
        internal static readonly Guid MF_READWRITE_ENABLE_HARDWARE_TRANSFORMS = new("A634A91C-822B-41B9-A494-4DE4643612B0");
        internal static readonly Guid MF_SINK_WRITER_D3D_MANAGER = new("EC822DA2-E1E9-4B29-A0D8-563C719F5269");
        internal static readonly Guid MF_MT_MAJOR_TYPE = new("48EBA18E-F8C9-4687-BF11-0A74C9F96A8F");
        internal static readonly Guid MF_MT_SUBTYPE = new("F7E34C9A-42E8-4714-B74B-CB29D72C35E5");
        internal static readonly Guid MF_MT_ALL_SAMPLES_INDEPENDENT = new("C9173739-5E56-461C-B713-46FB995CB95F");
        internal static readonly Guid MF_MT_AVG_BITRATE = new("20332624-FB0D-4D9E-BD0D-CBF6786C102E");
        internal static readonly Guid MF_MT_MPEG2_PROFILE = new("AD76A80B-2D5C-4E0B-B375-64E520137036");
        internal static readonly Guid MF_MT_DEFAULT_STRIDE = new("644B4E48-1E02-4516-B0EB-C01CA9D49AC6");
        internal static readonly Guid MF_MT_FRAME_SIZE = new("1652C33D-D6B2-4012-B834-72030849A37D");
        internal static readonly Guid MF_MT_FRAME_RATE = new("C459A2E8-3D2C-4E44-B132-FEE5156C7BB0");
        internal static readonly Guid MF_MT_PIXEL_ASPECT_RATIO = new("C6376A1E-8D0A-4027-BE45-6D9A0AD39BB6");
        internal static readonly Guid MF_MT_INTERLACE_MODE = new("E2724BB8-E676-4806-B4B2-A8D6EFB44CCD");
        internal static readonly Guid MF_MT_YUV_MATRIX = new("3E23D450-2C75-4D25-A00E-B91670D12327");
        internal static readonly Guid MF_MT_VIDEO_NOMINAL_RANGE = new("C21B8EE5-B956-4071-8DAF-325EDF5CAB11");
        internal static readonly Guid MF_MT_AUDIO_NUM_CHANNELS = new("37E48BF5-645E-4C5B-89DE-ADA9E29B696A");
        internal static readonly Guid MF_MT_AUDIO_SAMPLES_PER_SECOND = new("5FAEEAE7-0290-4C31-9E8A-C534F68D9DBA");
        internal static readonly Guid MF_MT_AUDIO_AVG_BYTES_PER_SECOND = new("1AAB75C8-CFEF-451C-AB95-AC034B8E1731");
        internal static readonly Guid MF_MT_AUDIO_BLOCK_ALIGNMENT = new("322DE230-9EEB-43BD-AB7A-FF412251541D");
        internal static readonly Guid MF_MT_AUDIO_BITS_PER_SAMPLE = new("F2DEB57F-40FA-4764-AA33-ED4F2D1FF669");
        internal static readonly Guid MF_MT_AAC_PAYLOAD_TYPE = new("BFBABE79-7434-4D1C-94F0-72A3B9E17188");
        internal static readonly Guid MF_MT_AAC_AUDIO_PROFILE_LEVEL_INDICATION = new("7632F0E6-9538-4D61-ACDA-EA29C8C14456");

        /// <summary>
        /// D3D11CreateDevice can report the feature level it chose, but this overload always passes
        /// null for it, so that level is never returned.
        /// </summary>
        internal static unsafe HRESULT D3D11CreateDevice(IDXGIAdapter? pAdapter, D3D_DRIVER_TYPE DriverType, HMODULE Software,
            D3D11_CREATE_DEVICE_FLAG Flags, ReadOnlySpan<D3D_FEATURE_LEVEL> pFeatureLevels, uint SDKVersion,
            out ID3D11Device ppDevice, out ID3D11DeviceContext ppImmediateContext)
        {
            fixed (D3D_FEATURE_LEVEL* levels = pFeatureLevels)
            {
                return D3D11CreateDevice(pAdapter, DriverType, Software, Flags, levels, (uint)pFeatureLevels.Length,
                    SDKVersion, out ppDevice, null, out ppImmediateContext);
            }
        }

        [DllImport("d3d11.dll", ExactSpelling = true)]
        private static extern unsafe HRESULT D3D11CreateDevice(IDXGIAdapter? pAdapter, D3D_DRIVER_TYPE DriverType,
            HMODULE Software, D3D11_CREATE_DEVICE_FLAG Flags, D3D_FEATURE_LEVEL* pFeatureLevels, uint FeatureLevels,
            uint SDKVersion, out ID3D11Device ppDevice, D3D_FEATURE_LEVEL* pFeatureLevel,
            out ID3D11DeviceContext ppImmediateContext);

        [DllImport("mfplat.dll", ExactSpelling = true)]
        internal static extern HRESULT MFCreateAttributes(out IMFAttributes ppMFAttributes, uint cInitialSize);

        [DllImport("mfplat.dll", ExactSpelling = true)]
        internal static extern HRESULT MFCreateMediaType(out IMFMediaType ppMFType);

        [DllImport("mfplat.dll", ExactSpelling = true)]
        internal static extern HRESULT MFCreateMemoryBuffer(uint cbMaxLength, out IMFMediaBuffer ppBuffer);

        [DllImport("mfplat.dll", ExactSpelling = true)]
        internal static extern HRESULT MFCreateSample(out IMFSample ppIMFSample);

        [DllImport("mfreadwrite.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
        internal static extern HRESULT MFCreateSinkWriterFromURL(string? pwszOutputURL, IMFByteStream? pByteStream,
            IMFAttributes? pAttributes, out IMFSinkWriter ppSinkWriter);
    }
}
