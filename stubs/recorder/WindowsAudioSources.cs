// Stands in for WindowsAudioSources, the WASAPI microphone, process loopback and endpoint
// properties of the Windows build: these machines have no audio devices. The microphone plays
// the WAV file named by ALVIVIK_MIC_WAV and system audio plays ALVIVIK_SYSTEM_WAV, in real time,
// as 48 kHz mono; each is silence when its variable is unset and once its file has played.
// The output route is the real OutputRoute.Classify of an endpoint whose form factor
// (PKEY_AudioEndpoint_FormFactor) is ALVIVIK_OUTPUT_FORM_FACTOR: 1 speakers (the default),
// 3 headphones, 5 headset. No device ever changes here, so DeviceChanged is never raised.
using System.Buffers.Binary;
using System.Diagnostics;
using System.Globalization;
using AlviVik.Audio;
using AlviVik.Core.Transcript;

namespace AlviVik.App.Recorder;

public sealed class WindowsAudioSources : IAudioSourceFactory
{
    public const string MicVariable = "ALVIVIK_MIC_WAV";
    public const string SystemVariable = "ALVIVIK_SYSTEM_WAV";
    public const string FormFactorVariable = "ALVIVIK_OUTPUT_FORM_FACTOR";

    public IMicSource CreateMic() => new WavPlayer(Environment.GetEnvironmentVariable(MicVariable));

    public IAudioSource CreateLoopback(int processId) => new WavPlayer(Environment.GetEnvironmentVariable(SystemVariable));

    public AudioOutputRoute ReadOutputRoute()
    {
        int formFactor = int.TryParse(Environment.GetEnvironmentVariable(FormFactorVariable), NumberStyles.None,
            CultureInfo.InvariantCulture, out int value) ? value : 1;
        return OutputRoute.Classify(new EndpointFacts("", "", formFactor, ""));
    }
}

/// <summary>A WAV file played as a capture device: 10 ms buffers, stamped with the stopwatch's time.</summary>
internal sealed class WavPlayer(string? path) : IMicSource
{
    private const int Rate = 48000;
    private const int Chunk = Rate / 100;

    private volatile bool _stopping;
    private Thread? _thread;

    public event Action<float[], double>? Buffer;

    public event Action<Exception>? Failed;

    public event Action<MicEvent> DeviceChanged { add { } remove { } }

    public void Start()
    {
        _thread = new Thread(Play) { IsBackground = true, Name = "WAV capture" };
        _thread.Start();
    }

    private void Play()
    {
        float[] samples;
        try
        {
            samples = string.IsNullOrEmpty(path) ? [] : ReadMono48k(path);
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException or InvalidDataException)
        {
            Failed?.Invoke(e);
            return;
        }

        long start = Stopwatch.GetTimestamp();
        double startSeconds = start / (double)Stopwatch.Frequency;
        long delivered = 0;
        while (!_stopping)
        {
            long due = (long)((Stopwatch.GetTimestamp() - start) / (double)Stopwatch.Frequency * Rate);
            while (delivered + Chunk <= due && !_stopping)
            {
                float[] buffer = new float[Chunk];
                if (delivered < samples.Length)
                {
                    Array.Copy(samples, delivered, buffer, 0, (int)Math.Min(Chunk, samples.Length - delivered));
                }
                Buffer?.Invoke(buffer, startSeconds + delivered / (double)Rate);
                delivered += Chunk;
            }
            Thread.Sleep(5);
        }
    }

    /// <summary>A 16-bit PCM or 32-bit float WAV at 48 kHz, its channels averaged.</summary>
    private static float[] ReadMono48k(string file)
    {
        byte[] bytes = File.ReadAllBytes(file);
        if (bytes.Length < 12 || bytes.AsSpan(0, 4).SequenceEqual("RIFF"u8) is false || bytes.AsSpan(8, 4).SequenceEqual("WAVE"u8) is false)
        {
            throw new InvalidDataException(file + " is not a WAV file");
        }

        int format = 0, channels = 0, rate = 0, bits = 0;
        for (int at = 12; at + 8 <= bytes.Length;)
        {
            ReadOnlySpan<byte> id = bytes.AsSpan(at, 4);
            int size = (int)Math.Min(BinaryPrimitives.ReadUInt32LittleEndian(bytes.AsSpan(at + 4)), (uint)(bytes.Length - at - 8));
            ReadOnlySpan<byte> body = bytes.AsSpan(at + 8, size);
            if (id.SequenceEqual("fmt "u8))
            {
                format = BinaryPrimitives.ReadUInt16LittleEndian(body);
                channels = BinaryPrimitives.ReadUInt16LittleEndian(body[2..]);
                rate = BinaryPrimitives.ReadInt32LittleEndian(body[4..]);
                bits = BinaryPrimitives.ReadUInt16LittleEndian(body[14..]);
                if (format == 0xFFFE && body.Length >= 26)
                {
                    format = BinaryPrimitives.ReadUInt16LittleEndian(body[24..]);
                }
            }
            else if (id.SequenceEqual("data"u8))
            {
                if (rate != Rate || channels < 1 || !(format == 1 && bits == 16 || format == 3 && bits == 32))
                {
                    throw new InvalidDataException($"{file} is {rate} Hz, {bits}-bit; the stand-in plays 48 kHz 16-bit or float WAV files");
                }
                int frameBytes = channels * bits / 8;
                float[] mono = new float[body.Length / frameBytes];
                for (int i = 0; i < mono.Length; i++)
                {
                    float sum = 0;
                    for (int c = 0; c < channels; c++)
                    {
                        ReadOnlySpan<byte> sample = body[(i * frameBytes + c * bits / 8)..];
                        sum += bits == 16
                            ? BinaryPrimitives.ReadInt16LittleEndian(sample) / 32768f
                            : BinaryPrimitives.ReadSingleLittleEndian(sample);
                    }
                    mono[i] = sum / channels;
                }
                return mono;
            }
            at += 8 + size + (size & 1);
        }
        throw new InvalidDataException(file + " has no audio data");
    }

    public void Dispose()
    {
        _stopping = true;
        if (_thread is { } thread && thread != Thread.CurrentThread)
        {
            thread.Join();
        }
    }
}
