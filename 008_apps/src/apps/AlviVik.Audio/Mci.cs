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
    DefaultChanged,
    /// <summary>The capture device became invalid.</summary>
    Invalidated,
    Opened,
    /// <summary>No default capture endpoint.</summary>
    NoDevice,
}

public enum MicActionKind { Reopen, KeepWaiting, StopAndSave }
