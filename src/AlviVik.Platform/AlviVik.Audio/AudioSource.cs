namespace AlviVik.Audio;

/// <summary>A capture source that delivers interleaved stereo float buffers.</summary>
public interface IAudioSource : IDisposable
{
    /// <summary>Raised with each buffer and its capture time in seconds.</summary>
    event Action<float[] /* interleaved stereo float */, double /* seconds */> Buffer;

    event Action<Exception>? Failed;

    /// <summary>Starts capture.</summary>
    void Start();
}

/// <summary>What ended a capture.</summary>
internal enum CaptureFault { Other, DeviceInvalidated, AccessDenied }

/// <summary>Microphone events the recorder reacts to.</summary>
public enum MicEvent
{
    /// <summary>
    /// The default capture endpoint changed.
    /// </summary>
    DefaultChanged,
    /// <summary>The capture device became invalid.</summary>
    Invalidated,
    /// <summary>
    /// A capture device was opened.
    /// </summary>
    Opened,
    /// <summary>No default capture endpoint.</summary>
    NoDevices,
    /// <summary>The session was cut because the shared mix format changed.</summary>
    MixFormatChanged,
    /// <summary>The session was cut because another program took the device in exclusive mode.</summary>
    ExclusiveEnded,
    /// <summary>The session was cut because the user's Windows session logged off or its remote display went away.</summary>
    DisplayChanged,
}

public enum MicActionKind { Reinitialize, KeepWaiting, Stop }
