namespace AlviVik.Core.Panel;

/// <summary>
/// A spring described the way SwiftUI describes one: a <see cref="Duration"/>
/// (the period of the undamped motion, in seconds) and a <see cref="Bounce"/>
/// (how much of the critical damping is removed, in <c>-1..1</c>). Positive
/// bounce <b>overshoots</b> the target, which is the whole point of the entering
/// beat and exactly what sets it apart from <see cref="UnitCurve.EaseOut"/>.
/// </summary>
public readonly record struct Spring(double Duration, double Bounce)
{
	/// <summary>
	/// Duration 0.5 gives ω0 = 4π ≈ 12.57 rad/s. A zero duration gives an infinite ω0.
	/// </summary>
	private double Omega => 2 * Math.PI / Duration;

	/// <summary>
	/// The damping ratio. <c>bounce &gt;= 0</c> is <c>1 - bounce</c> (below
	/// one for positive bounce, underdamped: it overshoots and settles). Negative
	/// bounce is overdamped: <c>1 / (1 + bounce)</c>.
	/// </summary>
	private double Zeta => Bounce >= 0 ? 1 - Bounce : 1d / (1 + Bounce);

	/// <summary>
	/// Position at <paramref name="time"/> seconds, starting at the origin with
	/// <paramref name="initialVelocity"/>: <c>0</c> at the start, settling on
	/// <paramref name="target"/>, beyond it while it overshoots.
	/// </summary>
	public double Value(double target, double initialVelocity, double time)
	{
		var w0 = Omega;
		// Bounce 0.3 gives zeta 0.7. Bounce -0.5 gives 2. Bounce 1 gives 0, which never settles,
		// and bounce -1 divides by zero.
		var zeta = Zeta;
		// Solve for the displacement from the target and let the caller add the
		// target back, so SwiftUI's sign convention is one place and not four.
		var x = -target;
		var v = initialVelocity;

		double displacement;
		// A tolerance instead of equality, since near 1 the branches below divide by a wd close to
		// zero.
		if (Math.Abs(zeta - 1) < 1e-12)
		{
			// Critically damped: no overshoot.
			displacement = Math.Exp(-w0 * time) * (x + (v + w0 * x) * time);
		}
		else if (zeta < 1)
		{
			// Underdamped: the entering beat. This is where it overshoots.
			var wd = w0 * Math.Sqrt(1 - zeta * zeta);
			// At time 0 this is x = -target, so Value starts at 0.
			displacement = Math.Exp(-zeta * w0 * time)
				* (x * Math.Cos(wd * time) + (v + zeta * w0 * x) / wd * Math.Sin(wd * time));
		}
		else
		{
			// Overdamped: arrives without overshooting, only slower.
			var wd = w0 * Math.Sqrt(zeta * zeta - 1);
			displacement = Math.Exp(-zeta * w0 * time)
				* (x * Math.Cosh(wd * time) + (v + zeta * w0 * x) / wd * Math.Sinh(wd * time));
		}
		// With target 100 and no velocity, an underdamped spring passes above 100 before it
		// settles.
		return target + displacement;
	}

	/// <summary>As <see cref="Value(double, double, double)"/>, starting at rest.</summary>
	public double Value(double target, double time) => Value(target, 0, time);
}
