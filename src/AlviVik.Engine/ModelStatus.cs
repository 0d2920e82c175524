namespace AlviVik.Engine;

/// <summary>Whether a model's files are usable.</summary>
public enum ModelStatus
{
    /// <summary>
    /// Ready is 0, so an unset ModelStatus reads as Ready.
    /// </summary>
    Ready,
    Missing,
    Damaged,
}
