/*
 * Holds the panel's animation tables: per kind and preset, spring settings for height and width
 * plus a squash amount and a landing flag, and per preset the delay, arrival and departure timing
 * of panel content. Landing reuses the Collapse height spring from TuningFor.
 */
namespace AlviVik.Core.Panel;

public static class Motion
{
    public enum Kind { Reveal, Resize, Collapse }
    public enum Preset { Bouncy, Springy, Subtle }

    public const double SurfaceFade = 0.15;

    public readonly record struct Axis(double Duration, double Bounce)
    {
        public Spring Spring => new(Duration, Bounce);
    }

    public readonly record struct Tuning(Axis Height, Axis Width, double Squash, bool Lands);

    /// <summary>
    /// Collapse with Subtle has no arm of its own and falls to the default, which is the only
    /// Subtle entry with Lands set.
    /// </summary>
    public static Tuning TuningFor(Kind kind, Preset preset) => (kind, preset) switch
    {
        (Kind.Reveal, Preset.Bouncy)    => new(new(0.25, 0.58), new(0.18, 0.30), 0.30, false),
        (Kind.Resize, Preset.Bouncy)    => new(new(0.34, 0.40), new(0.34, 0.40), 0, false),
        (Kind.Collapse, Preset.Bouncy)  => new(new(0.26, 0.42), new(0.22, SurfaceFade), 0.5, true),
        (Kind.Reveal, Preset.Springy)   => new(new(0.32, 0.50), new(0.24, 0.25), 0.18, false),
        (Kind.Resize, Preset.Springy)   => new(new(0.38, 0.34), new(0.38, 0.34), 0, false),
        (Kind.Collapse, Preset.Springy) => new(new(0.28, 0.34), new(0.24, 0.10), 0.3, true),
        (Kind.Reveal, Preset.Subtle)    => new(new(0.42, 0.50), new(0.42, 0.50), 0, false),
        (Kind.Resize, Preset.Subtle)    => new(new(0.42, 0.34), new(0.42, 0.34), 0, false),
        _                               => new(new(0.32, 0.24), new(0.32, 0.24), 0, true),
    };

    // The close is quicker than the open.
    public static double EasedDuration(Kind kind) => kind == Kind.Collapse ? 0.20 : 0.26;

    public readonly record struct Content(double Delay, Axis Arrival, bool Springs,
                                          double Scale, double OffsetY, double Departure)
    {
        // Normalised progress, 0...1.
        public double Arrived(double after)
        {
            var t = after - Delay;
            // The negated test also returns 0 when t is NaN, not only while the delay is still
            // running.
            if (!(t > 0)) return 0;
            // Example: Subtle content (delay 0.08, duration 0.20) at after 0.18 gives t 0.10, so
            // EaseOut at 0.5; from t 0.20 on the result is held at 1.
            if (!Springs) return !(t >= Arrival.Duration) ? UnitCurve.EaseOut.Value(t / Arrival.Duration) : 1;
            return Arrival.Spring.Value(1, t);
        }

        public double Departed(double after)
        {
            if (!(after > 0)) return 0;
            if (!(after < Departure)) return 1;
            // Springing presets leave on EaseIn and the eased preset on EaseOut; Bouncy at after
            // 0.06 of its 0.12 departure evaluates EaseIn at 0.5.
            return Springs ? UnitCurve.EaseIn.Value(after / Departure)
                           : UnitCurve.EaseOut.Value(after / Departure);
        }
    }

    public static Content ContentFor(Preset preset) => preset switch
    {
        Preset.Bouncy  => new(0.100, new(0.34, 0.45), true,  0.94,  0, 0.12),
        Preset.Springy => new(0.090, new(0.30, 0.30), true,  0.96,  0, 0.14),
        _              => new(0.080, new(0.20, 0.00), false, 1.00, -6, 0.20),
    };

    /// <summary>
    /// Steps through the spring 1/240 at a time for the first t where its value reaches 1, giving
    /// up once t reaches 1.
    /// </summary>
    public static double Landing(Preset preset)
    {
        var spring = TuningFor(Kind.Collapse, preset).Height.Spring;
        double t = 0;
        while (t < 1 && spring.Value(1, t) < 1) t += 1 / 240.0;
        return t;
    }
}
