namespace AlviVik.Core.Dictation;

/// <summary>
/// An anchor for the overlay, in physical pixels.
///
/// <see cref="Kind"/> decides whether <see cref="PillPlacement"/> shifts the pill
/// by the inset: only an element anchor goes without it.
/// </summary>
public readonly record struct Anchor(AnchorKind Kind, ScreenRect Rect);

/// <summary>
/// Where the pill goes, in physical pixels: above the anchor, falling back to
/// below it when there is no room, then clamped into the anchor's screen.
///
/// Callers convert from logical units at their boundary, so these constants
/// carry no unit and are scaled by the caller's scale.
/// </summary>
public static class PillPlacement
{
    public const double Gap = 8;
    public const double Inset = 16;

    /// <summary>
    /// The size is the caller's: it measures with whatever size is real.
    /// Callers pass the scale their size was measured at so the gap and inset
    /// agree with it.
    /// </summary>
    public static (double X, double Y) Origin(
        double width,
        double height,
        Anchor anchor,
        IReadOnlyList<ScreenRect> screens,
        double scaling = 1.0)
    {
        ArgumentNullException.ThrowIfNull(screens);

        // Both constants scale with the caller: scaling 2 gives a 16 gap and a 32 inset.
        var gap = Gap * scaling;
        var inset = Inset * scaling;
        // If no screen holds the anchor's centre, the first screen is used. An empty list leaves a
        // default rectangle to clamp into.
        var rect = anchor.Rect;
        // First match, so screens are expected non-overlapping. Contains is
        // exclusive on Right/Bottom; the 1px slack lets an anchor on a screen's
        // edge still find that screen.
        var screen = screens.FirstOrDefault(
            s => s.Inflate(1).Contains(rect.MidX, rect.MidY),
            defaultValue: screens.Count > 0 ? screens[0] : default);

        var x = rect.Left;
        var y = rect.Top - gap - height; // above

        // Only an element anchor goes without the inset.
        if (anchor.Kind != AnchorKind.Element) x -= inset;

        // The flip happens only when "above" would cross the screen's top. Running off the bottom
        // below is left to the clamp.
        if (y < screen.Top) y = rect.Bottom + gap; // below

        // Max then Min: a pill wider than the screen keeps its right edge on screen and lets its
        // left edge run past screen.Left.
        x = Math.Min(Math.Max(x, screen.Left), screen.Right - width);
        y = Math.Min(Math.Max(y, screen.Top), screen.Bottom - height);
        return (x, y);
    }
}

/// <summary>What the anchor is: the focused element's rectangle, the caret's, or the pointer's.</summary>
public enum AnchorKind { Element, Caret, Pointer }
