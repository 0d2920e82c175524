namespace AlviVik.Core.Dictation;

/// <summary>
/// An input event the hold-to-talk key machine reads: what the key did and when.
/// </summary>
public readonly record struct ModifierEvent(ModifierEventKind Kind, double Time)
{
    /// <summary>
    /// One factory per kind, so a caller passes only the time.
    /// </summary>
    public static ModifierEvent CtrlDown(double t) => new(ModifierEventKind.CtrlDown, t);
    public static ModifierEvent CtrlUp(double t) => new(ModifierEventKind.CtrlUp, t);
    public static ModifierEvent OtherKey(double t) => new(ModifierEventKind.OtherKey, t);
}

/// <summary>
/// The three kinds the key machine reads; any key other than Ctrl arrives as OtherKey.
/// </summary>
public enum ModifierEventKind { CtrlDown, CtrlUp, OtherKey }
