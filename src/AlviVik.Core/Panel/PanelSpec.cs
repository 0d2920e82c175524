/*
 * Provides a cubic Bézier timing curve that maps progress to eased output, plus WCAG contrast
 * arithmetic for colour pairs. The contrast helpers chain in this order: Composite for translucent
 * colours, then Ratio through RelativeLuminance and Linearise, then Passes against the Requirement
 * from ForText.
 */
using System;

namespace AlviVik.Core.Panel;

public readonly record struct UnitCurve(double X1, double Y1, double X2, double Y2)
{
    public static readonly UnitCurve EaseIn = new(0.42, 0, 1, 1);
    public static readonly UnitCurve EaseOut = new(0, 0, 0.58, 1);
    public static readonly UnitCurve EaseInOut = new(0.42, 0, 0.58, 1);

    /// <summary>
    /// Computes one coordinate of a cubic Bézier whose end points are fixed at 0 and 1, with a and
    /// b as the two control values.
    /// </summary>
    private static double Bezier(double a, double b, double s)
    {
        double u = 1.0 - s;
        return 3 * a * u * u * s + 3 * b * u * s * s + s * s * s;
    }

    /// <summary>
    /// Bisects the curve parameter 60 times so that its x equals progress, assuming x rises with
    /// the parameter, then returns y at that parameter. For EaseInOut at 0.5, the parameter settles
    /// at 0.5 and y is 0.5.
    /// </summary>
    public double Value(double progress)
    {
        if (progress <= 0.0) return 0.0;
        if (progress >= 1.0) return 1.0;
        double low = 0.0, high = 1.0, parameter = progress;
        for (int i = 0; i < 60; i++)
        {
            parameter = (low + high) / 2.0;
            if (Bezier(X1, X2, parameter) < progress)
                low = parameter;
            else
                high = parameter;
        }
        return Bezier(Y1, Y2, parameter);
    }
}

public static class WcagContrast
{
    public enum Requirement { Text, LargeText, NonText }

    public readonly record struct Rgb(double Red, double Green, double Blue)
    {
        public static Rgb FromHex(uint hex) => new(
            ((hex >> 16) & 0xff) / 255.0, ((hex >> 8) & 0xff) / 255.0, (hex & 0xff) / 255.0);
        public static readonly Rgb Black = new(0, 0, 0);
        public static readonly Rgb White = new(1, 1, 1);
    }

    public static double Minimum(this Requirement r) => r == Requirement.Text ? 4.5 : 3.0;

    /// <summary>
    /// Text at 14 points bold, or at 18 points plain, already counts as large, which lowers the
    /// minimum from 4.5 to 3.0.
    /// </summary>
    public static Requirement ForText(double pointSize, bool bold)
        => pointSize >= 18.0 || (bold && pointSize >= 14.0) ? Requirement.LargeText : Requirement.Text;

    public static double Linearise(double channel)
        => channel <= 0.03928 ? channel / 12.92 : Math.Pow((channel + 0.055) / 1.055, 2.4);

    public static double RelativeLuminance(Rgb colour)
        => 0.2126 * Linearise(colour.Red) + 0.7152 * Linearise(colour.Green) + 0.0722 * Linearise(colour.Blue);

    public static double Ratio(Rgb first, Rgb second)
    {
        double a = RelativeLuminance(first), b = RelativeLuminance(second);
        // Adding 0.05 keeps the ratio finite. Black against white gives 1.05 / 0.05 = 21.
        return (Math.Max(a, b) + 0.05) / (Math.Min(a, b) + 0.05);
    }

    public static Rgb Composite(Rgb foreground, double alpha, Rgb background)
    {
        // Alpha is clamped to [0, 1] so that out-of-range opacity cannot extrapolate past either
        // colour.
        double a = Math.Min(Math.Max(alpha, 0), 1);
        return new Rgb(
            foreground.Red * a + background.Red * (1 - a),
            foreground.Green * a + background.Green * (1 - a),
            foreground.Blue * a + background.Blue * (1 - a));
    }

    public static bool Passes(double ratio, Requirement requirement) => ratio >= requirement.Minimum();
}
