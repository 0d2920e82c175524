// Stands in for WindowsAudioSources, the WASAPI microphone, process loopback and endpoint
// properties of the Windows build: these machines have no audio devices. The microphone plays
// the WAV file named by ALVIVIK_MIC_WAV and system audio plays ALVIVIK_SYSTEM_WAV, in real time,
// as 48 kHz mono; each is silence when its variable is unset and once its file has played.
// The output route is the real OutputRoute.Classify of an endpoint whose form factor
// (PKEY_AudioEndpoint_FormFactor) is ALVIVIK_OUTPUT_FORM_FACTOR: 1 speakers (the default),
// 3 headphones, 5 headset. No device ever changes here, so DeviceChanged is never raised.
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
        (float[] mono, int rate) = WavFile.ReadMono(file);
        if (rate != Rate)
        {
            throw new InvalidDataException($"{file} is {rate} Hz; the stand-in plays 48 kHz WAV files");
        }
        return mono;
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
