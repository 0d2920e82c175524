/*
 * Tags transcript material by its source, either the microphone or system audio.
 */
namespace AlviVik.Core.Transcript;

public enum Channel
{
    Mic,
    System
}
