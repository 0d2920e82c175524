namespace AlviVik.Core.Panel;

/// <summary>
/// The saved state of the panel: the card that shows while the app sits idle
/// after a save.
///
/// The decision any client applies when something happens to the card:
///
/// <list type="bullet">
/// <item><b>Saved:</b> the saved state; nothing is scheduled.</item>
/// <item><b>Copied:</b> the affordance flips to "Copied" and goes back after
/// <see cref="CopiedConfirmationSeconds"/>.</item>
/// </list>
/// </summary>
public static class SavedCard
{
	/// <summary>How long the "Copied" confirmation stays before the affordance reads "Copy" again.</summary>
	public const double CopiedConfirmationSeconds = 2;

	/// <summary>
	/// Only Copied schedules anything; Saved maps to an empty list, never null.
	/// </summary>
	public enum Moment
	{
		Saved,
		/// <summary>
		/// Each call for Copied yields one fresh RevertCopied set to 2 seconds.
		/// </summary>
		Copied,
	}

	/// <summary>
	/// Everything the platform schedules for one <see cref="Moment"/>.
	/// </summary>
	public static IReadOnlyList<RevertCopied> Scheduled(Moment moment) => moment == Moment.Copied
		? [new RevertCopied(CopiedConfirmationSeconds)]
		: [];

	/// <summary>
	/// A clock armed by a copy: after <see cref="After"/> seconds the
	/// affordance reads "Copy" again.
	/// </summary>
	public sealed record RevertCopied(double After);
}
