namespace AlviVik.Core.Transcript;

/// Whether system audio may be captured: only when permitted and when
/// playback goes into headphones rather than into the room.
public static class SystemAudioDecision
{
    /// <summary>
    /// Both must hold: permission with playback into the room still gives false.
    /// </summary>
    public static bool Capture(bool permitted, AudioOutputRoute route) =>
        permitted && route == AudioOutputRoute.IntoHeadphones;

    /// A stored route; an unknown spelling is rejected rather than guessed.
    public static AudioOutputRoute ParseRoute(string raw) => raw switch
    {
        "intoTheRoom" => AudioOutputRoute.IntoTheRoom,
        "intoHeadphones" => AudioOutputRoute.IntoHeadphones,
        _ => throw new ArgumentException($"not a route: {raw}", nameof(raw)),
    };
}
