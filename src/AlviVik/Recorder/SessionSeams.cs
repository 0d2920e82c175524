using AlviVik.Audio;
using AlviVik.Core.Transcript;

namespace AlviVik.App.Recorder;

/// <summary>
/// The audio devices a session opens. A fresh microphone each time it is asked, because a
/// reopened microphone is a new device.
/// </summary>
public interface IAudioSourceFactory
{
    /// <summary>
    /// Called again for each reopen, and each call gives a new device rather than the earlier one.
    /// </summary>
    IMicSource CreateMic();

    /// <summary>System audio, leaving out what <paramref name="processId"/> itself plays.</summary>
    IAudioSource CreateLoopback(int processId);

    /// <summary>Where playback goes now: system audio is captured only into headphones.</summary>
    AudioOutputRoute ReadOutputRoute();
}

/// <summary>A microphone: audio, and the device changes the recorder reopens or waits on.</summary>
public interface IMicSource : IAudioSource
{
    /// <summary>
    /// Raised when the device changes, so the recorder can reopen the microphone or wait for it to
    /// return.
    /// </summary>
    event Action<MicEvent> DeviceChanged;
}

/// <summary>Time as the session reads it, so the limits can be tested without waiting for them.</summary>
public interface IClock
{
    /// <summary>Monotonic time, for durations.</summary>
    TimeSpan Elapsed { get; }

    /// <summary>Wall-clock time, for names and notes.</summary>
    DateTimeOffset Now { get; }

    /// <summary>Runs <paramref name="action"/> every <paramref name="interval"/> until disposed.</summary>
    IDisposable Every(TimeSpan interval, Action action);
}

/// <summary>Free space where the recording is written.</summary>
public interface IDiskSpace
{
    /// <summary>
    /// Read before recording so that a volume without room can be refused, with VolumeName naming
    /// it.
    /// </summary>
    long FreeBytes(string path);

    /// <summary>The volume's name as the user knows it, for the refusal message.</summary>
    string VolumeName(string path);
}

/// <summary>The machine going to sleep and coming back.</summary>
public interface IPowerEvents
{
    /// <summary>
    /// Raised before sleep and paired with Resumed once the machine is back.
    /// </summary>
    event Action Suspending;

    event Action Resumed;

    /// <summary>Holds the machine awake while a recording runs.</summary>
    void KeepAwake(bool on);
}

/// <summary>Turns the finished WAV into the note's .m4a.</summary>
public interface IAacEncoder
{
    void Encode(string wav, string m4a);
}

/// <summary>Screen recording, where the machine has it.</summary>
public interface IScreenCapture
{
    /// <summary>
    /// False on machines without screen recording.
    /// </summary>
    bool IsSupported { get; }

    /// <summary>A video written to <paramref name="path"/>, its audio starting at host time <paramref name="originHostSeconds"/>.</summary>
    IScreenVideo Create(string path, double originHostSeconds);
}

/// <summary>One screen recording, fed the recording's own mixed audio so both stay in step.</summary>
public interface IScreenVideo : IDisposable
{
    /// <summary>The video stopped by itself, with the reason.</summary>
    event Action<string> Failed;

    void Start();

    /// <summary>Interleaved stereo at 48 kHz, beginning at <paramref name="startSample"/> of the recording.</summary>
    void WriteAudio(int startSample, float[] stereo);

    /// <summary>Ends the file: null when it finished cleanly, else why not.</summary>
    Task<string?> FinishAsync();

    long FramesWritten { get; }
}
