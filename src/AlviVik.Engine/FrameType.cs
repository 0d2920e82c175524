namespace AlviVik.Engine;

/// <summary>The type byte of a pipe frame.</summary>
public enum FrameType : byte
{
    /// <summary>
    /// These numbers are the type byte at offset 4 of every frame, so they must never be
    /// renumbered.
    /// </summary>
    Load = 1,
    Ready = 2,
    Open = 3,
    Close = 4,
    Push = 5,
    Update = 6,
    Finish = 7,
    Final = 8,
    Fault = 9,
}
