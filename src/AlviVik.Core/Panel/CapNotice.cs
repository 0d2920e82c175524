using AlviVik.Core.Licensing;

namespace AlviVik.Core.Panel;

/// <summary>
/// What the notch says about the Free cap while a recording runs.
///
/// Nothing until the last minute, then the seconds left, then a notice when
/// the cap is reached. Gating only, the capture cares nothing.
///
/// The cap is the window's clamp (<see cref="RecordingRestartWriter.Begin"/>), so
/// reaching it is whatever ends the slice; this only narrates.
/// </summary>
public static class CapNotice
{
    /// <summary>
    /// Measured against the time left under the cap. At exactly 60 s left the notice already shows
    /// Approaching.
    /// </summary>
    public const double WarningLeadSeconds = 60;

    /// <summary>
    /// Returns None when there is no cap. Example: cap 600, elapsed 540.2 gives 59.8 left, shown as
    /// 60. Math.Max keeps the count at one or more even when left is zero or negative but Reached
    /// is false.
    /// </summary>
    public static Notice During(double elapsed, double? limit) =>
        limit is not { } cap ? new Notice.None()
        : FreeCap.Reached(elapsed, cap) ? new Notice.Reached()
        : cap - elapsed is var left && left <= WarningLeadSeconds
            ? new Notice.Approaching(Math.Max(1, (int)Math.Ceiling(left)))
            : new Notice.None();

    public abstract record Notice
    {
        /// <summary>
        /// The private constructor means only the three nested records can derive, so a match over
        /// them covers every case.
        /// </summary>
        private Notice()
        {
        }

        /// <summary>No cap, or more than a minute of it left.</summary>
        public sealed record None : Notice;

        /// <summary>A minute or less of slice left. <see cref="SecondsLeft"/> is rounded up and at least one.</summary>
        public sealed record Approaching(int SecondsLeft) : Notice;

        /// <summary>The cap has been reached.</summary>
        public sealed record Reached : Notice;
    }
}
