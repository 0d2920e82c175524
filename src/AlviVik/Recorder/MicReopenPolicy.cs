using AlviVik.Audio;

namespace AlviVik.App.Recorder;

/// <summary>What the session does about its microphone, and the caveat when it stops for it.</summary>
public sealed record MicAction(MicActionKind Kind, string? Message = null);

/// <summary>
/// A microphone that changes under a recording: one that was cut or switched is
/// reopened on the default device at once; one that is gone is waited for, because
/// headsets come back. The recording stops only when the microphone has been gone for
/// <see cref="GiveUpAfter"/> and system audio is not recording either.
/// </summary>
public sealed class MicReopenPolicy
{
    public static readonly TimeSpan GiveUpAfter = TimeSpan.FromSeconds(30);

    public const string GoneCaveat = "Recording stopped: the microphone was disconnected and did not come back.";

    private TimeSpan? _missingSince;

    public MicAction Handle(MicEvent e, TimeSpan now, bool systemAlive)
    {
        // Any event other than NoDevices clears the clock, so a device that flickers back restarts
        // the full wait.
        if (e != MicEvent.NoDevices)
        {
            // Any sign of a device ends the wait.
            _missingSince = null;
            // Opened needs nothing more. Every other device change reopens the default device.
            return new(e == MicEvent.Opened ? MicActionKind.KeepWaiting : MicActionKind.Reinitialize);
        }

        // The first NoDevices starts the clock, and later ones keep it.
        _missingSince ??= now;
        // For example, missing since 10 s at 40 s stops only if system audio is also dead. With
        // system audio alive, it waits indefinitely.
        return !systemAlive && now - _missingSince >= GiveUpAfter
            ? new(MicActionKind.Stop, GoneCaveat)
            : new(MicActionKind.KeepWaiting);
    }
}
