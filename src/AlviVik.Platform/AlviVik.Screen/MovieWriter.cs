/*
 * Writes an MP4 with one H.264 video stream and one AAC audio stream through a Media Foundation
 * sink writer. Open tries the hardware path first when it has a DXGI device manager, and falls
 * back to the software encoder if that fails. Create configures the container, the encoded output
 * types and the NV12 and PCM input types, then starts writing. WriteAudio and WriteVideo wrap data
 * in samples stamped in 100-nanosecond units and pass them to the stream indices that Create
 * recorded. Finish or Dispose finalizes the file, and the _finished flag makes sure that happens
 * only once.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32;
using Windows.Win32.Media;
using Windows.Win32.Media.MediaFoundation;
using AlviVik.Core.Screen;

namespace AlviVik.Screen;

/// <summary>
/// Turns finished frames and audio into an MP4 through Media Foundation's sink writer.  The
/// hardware encoder's input is a texture on another device, handed over through a DXGI device
/// manager.
/// </summary>
internal sealed class MovieWriter : IDisposable
{
    private const int SampleRate = 48000;
    private const int Channels = 2;
    private const int BitsPerSample = 16;
    /// <summary>
    /// Bytes per interleaved stereo frame: 2 channels × 16 bits / 8 = 4 bytes.
    /// </summary>
    private const int BlockAlign = Channels * BitsPerSample / 8;
    private const uint AacBytesPerSecond = 12000;

    /// <summary>AAC Profile, level 2.</summary>
    private const uint AacProfileLevel = 0x29;

    private const uint InterlaceProgressive = 2;

    /// <summary>"High" as H264VProfile names it; the baseline profile cannot code CABAC.</summary>
    private const uint H264High = 100;

    /// <summary>MFVideoTransferMatrix_BT709 and MFNominalRange_16_235.</summary>
    private const uint TransferMatrixBt709 = 1;
    private const uint NominalRange16To235 = 2;

    /// <summary>
    /// _video and _audio are the stream indices returned by AddStream, and every WriteSample call
    /// must use them.
    /// </summary>
    private readonly IMFSinkWriter _writer;
    private readonly uint _video;
    private readonly uint _audio;
    /// <summary>
    /// Stays true after the first finalize attempt, so Finish followed by Dispose does not finalize
    /// a second time.
    /// </summary>
    private bool _finished;

    /// <summary>True when the hardware encoder opened; otherwise the software encoder is in use.</summary>
    public bool Hardware { get; }

    /// <summary>
    /// Only Create calls this constructor, and only after BeginWriting has succeeded.
    /// </summary>
    private MovieWriter(IMFSinkWriter writer, uint video, uint audio, bool hardware)
    {
        _writer = writer;
        _video = video;
        _audio = audio;
        Hardware = hardware;
    }

    public static MovieWriter Open(string path, VideoSize size,
        IMFDXGIDeviceManager? deviceManager, Action<string> log)
    {
        if (deviceManager is not null)
        {
            // Only a COMException triggers the fallback; any other exception leaves Open uncaught.
            try { return Create(path, size, deviceManager); }
            catch (COMException ex)
            {
                // A machine without a working hardware encoder still gets a recording; the
                // half-made file goes before the retry.
                log($"Screen recording: the hardware encoder would not open ({ex.Message}); using Windows' own.");
                TryDelete(path);
            }
        }
        // The software attempt has no catch around it, so its failure reaches the caller.
        return Create(path, size, null);
    }

    private static unsafe MovieWriter Create(string path, VideoSize size, IMFDXGIDeviceManager? deviceManager)
    {
        // Everything starts as null so the finally block can release whatever was created before a
        // step threw.
        IMFAttributes? attributes = null;
        IMFSinkWriter? writer = null;
        IMFMediaType? videoOut = null, videoIn = null, audioOut = null, audioIn = null;
        try
        {
            // The sink writer takes the container and, on the hardware path, the encoder choice
            // from these attributes.
            PInvoke.MFCreateAttributes(out attributes, 3).ThrowOnFailure();
            SetGuid(attributes, PInvoke.MF_TRANSCODE_CONTAINERTYPE, PInvoke.MFTranscodeContainerType_MPEG4);
            if (deviceManager is not null)
            {
                SetUInt32(attributes, PInvoke.MF_READWRITE_ENABLE_HARDWARE_TRANSFORMS, 1);
                Guid d3dKey = PInvoke.MF_SINK_WRITER_D3D_MANAGER;
                attributes.SetUnknown(&d3dKey, deviceManager);
            }
            // With no byte stream passed in, the writer creates the file at path itself, and the
            // attributes decide the container.
            PInvoke.MFCreateSinkWriterFromURL(path, null, attributes, out writer).ThrowOnFailure();

            PInvoke.MFCreateMediaType(out videoOut).ThrowOnFailure();
            SetGuid(videoOut, PInvoke.MF_MT_MAJOR_TYPE, PInvoke.MFMediaType_Video);
            SetGuid(videoOut, PInvoke.MF_MT_SUBTYPE, PInvoke.MFVideoFormat_H264);
            SetUInt32(videoOut, PInvoke.MF_MT_AVG_BITRATE, (uint)ScreenVideo.BitRate(size));
            SetUInt32(videoOut, PInvoke.MF_MT_MPEG2_PROFILE, H264High);
            SetVideoCommon(videoOut, size);
            // AddStream returns the new stream's index, and SetInputMediaType below must use that
            // same index.
            writer.AddStream(videoOut, out uint video);

            PInvoke.MFCreateMediaType(out videoIn).ThrowOnFailure();
            SetGuid(videoIn, PInvoke.MF_MT_MAJOR_TYPE, PInvoke.MFMediaType_Video);
            SetGuid(videoIn, PInvoke.MF_MT_SUBTYPE, PInvoke.MFVideoFormat_NV12);
            // NV12's luma plane uses one byte per pixel, so the stride in bytes equals the width:
            // 1920 pixels wide means a stride of 1920.
            SetUInt32(videoIn, PInvoke.MF_MT_DEFAULT_STRIDE, (uint)size.Width);
            SetVideoCommon(videoIn, size);
            // The input type differs from the output type, so the writer puts an H.264 encoder
            // between them.
            writer.SetInputMediaType(video, videoIn, null);

            // The sink writer inserts the AAC encoder for us; 12000 bytes a second is 96 kilobits.
            PInvoke.MFCreateMediaType(out audioOut).ThrowOnFailure();
            SetGuid(audioOut, PInvoke.MF_MT_MAJOR_TYPE, PInvoke.MFMediaType_Audio);
            SetGuid(audioOut, PInvoke.MF_MT_SUBTYPE, PInvoke.MFAudioFormat_AAC);
            SetUInt32(audioOut, PInvoke.MF_MT_AUDIO_BITS_PER_SAMPLE, BitsPerSample);
            SetUInt32(audioOut, PInvoke.MF_MT_AUDIO_SAMPLES_PER_SECOND, SampleRate);
            SetUInt32(audioOut, PInvoke.MF_MT_AUDIO_NUM_CHANNELS, Channels);
            SetUInt32(audioOut, PInvoke.MF_MT_AUDIO_AVG_BYTES_PER_SECOND, AacBytesPerSecond);
            SetUInt32(audioOut, PInvoke.MF_MT_AAC_PAYLOAD_TYPE, 0); // raw blocks; the container is the framing
            SetUInt32(audioOut, PInvoke.MF_MT_AAC_AUDIO_PROFILE_LEVEL_INDICATION, AacProfileLevel);
            writer.AddStream(audioOut, out uint audio);

            PInvoke.MFCreateMediaType(out audioIn).ThrowOnFailure();
            SetGuid(audioIn, PInvoke.MF_MT_MAJOR_TYPE, PInvoke.MFMediaType_Audio);
            SetGuid(audioIn, PInvoke.MF_MT_SUBTYPE, PInvoke.MFAudioFormat_PCM);
            SetUInt32(audioIn, PInvoke.MF_MT_AUDIO_BITS_PER_SAMPLE, BitsPerSample);
            SetUInt32(audioIn, PInvoke.MF_MT_AUDIO_SAMPLES_PER_SECOND, SampleRate);
            SetUInt32(audioIn, PInvoke.MF_MT_AUDIO_NUM_CHANNELS, Channels);
            SetUInt32(audioIn, PInvoke.MF_MT_AUDIO_BLOCK_ALIGNMENT, BlockAlign);
            // 48000 frames × 4 bytes = 192000 bytes a second of uncompressed input.
            SetUInt32(audioIn, PInvoke.MF_MT_AUDIO_AVG_BYTES_PER_SECOND, (uint)(SampleRate * BlockAlign));
            SetUInt32(audioIn, PInvoke.MF_MT_ALL_SAMPLES_INDEPENDENT, 1);
            writer.SetInputMediaType(audio, audioIn, null);

            // All streams and input types must be set before BeginWriting; after this call the
            // writer accepts samples.
            writer.BeginWriting();
            var movie = new MovieWriter(writer, video, audio, deviceManager is not null);
            // Setting writer to null hands ownership to the new MovieWriter, so the finally block
            // does not release it.
            writer = null;
            return movie;
        }
        finally
        {
            // On success this frees only the media types and attributes; if a step failed, it also
            // frees the writer.
            Release(audioIn);
            Release(audioOut);
            Release(videoIn);
            Release(videoOut);
            Release(writer);
            Release(attributes);
        }
    }

    /// <summary>
    /// Timestamps come from the sample count at 48 kHz, so rounding never accumulates and the
    /// audio cannot drift from the video.
    /// </summary>
    public unsafe void WriteAudio(int startSample, float[] stereo)
    {
        byte[] pcm = ScreenVideo.Pcm16(stereo);
        // An empty conversion writes nothing, so no zero-length sample reaches the writer.
        if (pcm.Length == 0) return;
        IMFMediaBuffer? buffer = null;
        IMFSample? sample = null;
        try
        {
            PInvoke.MFCreateMemoryBuffer((uint)pcm.Length, out buffer).ThrowOnFailure();
            byte* data;
            buffer.Lock(&data, null, null);
            // Unlock sits in a finally block, so the buffer is unlocked even if the copy throws.
            try { pcm.CopyTo(new Span<byte>(data, pcm.Length)); }
            finally { buffer.Unlock(); }
            // The buffer reports zero valid bytes until this call, no matter how much was copied
            // into it.
            buffer.SetCurrentLength((uint)pcm.Length);
            PInvoke.MFCreateSample(out sample).ThrowOnFailure();
            sample.AddBuffer(buffer);
            // The samples are interleaved, so 960 floats make 480 stereo frames, which is 10 ms at
            // 48 kHz.
            int frames = stereo.Length / Channels;
            long at = ScreenVideo.HundredNs(startSample, SampleRate);
            sample.SetSampleTime(at);
            // The duration is the difference between two absolute timestamps, so any rounding
            // stays inside this sample and the next sample's start lines up exactly.
            sample.SetSampleDuration(ScreenVideo.HundredNs(startSample + frames, SampleRate) - at);
            _writer.WriteSample(_audio, sample);
        }
        finally
        {
            // Only this method's own references are released; by then the writer has received the
            // sample.
            Release(sample);
            Release(buffer);
        }
    }

    /// <summary>Hand over a finished NV12 buffer; the clock has already passed this frame.</summary>
    public void WriteVideo(IMFMediaBuffer frame, long time)
    {
        IMFSample? sample = null;
        try
        {
            PInvoke.MFCreateSample(out sample).ThrowOnFailure();
            // The caller keeps ownership of frame; releasing the sample below does not release the
            // caller's buffer.
            sample.AddBuffer(frame);
            sample.SetSampleTime(time);
            sample.SetSampleDuration(333333); // one frame at 30 per second
            _writer.WriteSample(_video, sample);
        }
        finally
        {
            Release(sample);
        }
    }

    public void Finish()
    {
        if (_finished) return;
        _finished = true;
        // Finalize completes the file, and unlike in Dispose, a COMException from it reaches the
        // caller.
        _writer.Finalize();
    }

    public void Dispose()
    {
        // Dispose without Finish still tries to complete the file before the writer is released.
        if (!_finished)
        {
            _finished = true;
            // A writer that cannot finalize is no reason to throw from Dispose.
            try { _writer.Finalize(); } catch (COMException) { }
        }
        // The writer is released whether or not finalizing succeeded.
        Release(_writer);
    }

    /// <summary>Everything both video types share: size, rate, square pixels, progressive frames and colour.</summary>
    private static void SetVideoCommon(IMFMediaType type, VideoSize size)
    {
        // The width goes in the high 32 bits and the height in the low 32 bits, so 1920×1080 packs
        // to 0x00000780_00000438.
        SetUInt64(type, PInvoke.MF_MT_FRAME_SIZE, Pack((uint)size.Width, (uint)size.Height));
        // The frame rate is stored as the ratio FramesPerSecond/1.
        SetUInt64(type, PInvoke.MF_MT_FRAME_RATE, Pack(ScreenVideo.FramesPerSecond, 1));
        SetUInt64(type, PInvoke.MF_MT_PIXEL_ASPECT_RATIO, Pack(1, 1));
        SetUInt32(type, PInvoke.MF_MT_INTERLACE_MODE, InterlaceProgressive);
        SetUInt32(type, PInvoke.MF_MT_YUV_MATRIX, TransferMatrixBt709);
        SetUInt32(type, PInvoke.MF_MT_VIDEO_NOMINAL_RANGE, NominalRange16To235);
    }

    private static ulong Pack(uint high, uint low) => ((ulong)high << 32) | low;

    /// <summary>
    /// There are separate overloads for IMFAttributes and IMFMediaType; each takes the address of
    /// its by-value parameters to pass them as pointers.
    /// </summary>
    private static void SetGuid(IMFAttributes target, Guid key, Guid value)
    {
        unsafe { target.SetGUID(&key, &value); }
    }

    private static void SetGuid(IMFMediaType target, Guid key, Guid value)
    {
        unsafe { target.SetGUID(&key, &value); }
    }

    private static void SetUInt32(IMFAttributes target, Guid key, uint value)
    {
        unsafe { target.SetUINT32(&key, value); }
    }

    private static void SetUInt32(IMFMediaType target, Guid key, uint value)
    {
        unsafe { target.SetUINT32(&key, value); }
    }

    private static void SetUInt64(IMFMediaType target, Guid key, ulong value)
    {
        unsafe { target.SetUINT64(&key, value); }
    }

    internal static void Release(object? com)
    {
        // Null and non-COM objects are ignored, so finally blocks can call this on variables that
        // were never assigned.
        if (com is not null && Marshal.IsComObject(com)) Marshal.ReleaseComObject(com);
    }

    private static void TryDelete(string path)
    {
        // Only I/O and access errors are swallowed; File.Delete does not throw when the file was
        // never created.
        try { File.Delete(path); }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) { }
    }
}
