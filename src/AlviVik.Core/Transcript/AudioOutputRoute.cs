/*
 * Names whether audio output goes into the room or into headphones, and which mixer channel, mic
 * or system, is meant.
 */
namespace AlviVik.Core.Transcript;

public enum AudioOutputRoute
{
    IntoTheRoom,
    IntoHeadphones
}

public enum MixerChannel
{
    Mic,
    System
}
