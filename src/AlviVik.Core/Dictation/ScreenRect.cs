/*
 * Holds a rectangle as origin plus size, and derives its edges, midpoint, containment tests and a
 * grown copy from them.
 */
namespace AlviVik.Core.Dictation;

/// <summary>A rectangle in physical screen pixels.</summary>
public readonly record struct ScreenRect(double X, double Y, double Width, double Height)
{
    public double Left => X;
    public double Top => Y;
    public double Right => X + Width;
    public double Bottom => Y + Height;
    public double MidX => X + Width / 2;
    public double MidY => Y + Height / 2;

    /// <summary>Exclusive on <see cref="Right"/> and <see cref="Bottom"/>.</summary>
    public bool Contains(double x, double y) =>
        x >= Left && x < Right && y >= Top && y < Bottom;

    /// <summary>
    /// Inclusive on all edges, unlike the point test, so an equal rectangle counts as contained.
    /// </summary>
    public bool Contains(ScreenRect r) =>
        r.Left >= Left && r.Right <= Right && r.Top >= Top && r.Bottom <= Bottom;

    /// <summary>
    /// Moves every edge out by the amount: Inflate(1) on (0,0,10,10) gives (-1,-1,12,12).
    /// </summary>
    public ScreenRect Inflate(double by) =>
        new(X - by, Y - by, Width + 2 * by, Height + 2 * by);
}
