namespace AlviVik.Core.Panel;

/// <summary>
/// The renewal ladder: what the quiet gentle ask should look like, given how
/// long a licence has been worth paying for.
///
/// The offline verifier's own trial rule (its expiry is <c>issued + 365 days</c>)
/// picks the rungs, and the verifier counts that trial only once a licence is
/// stored. A permanent licence is simply always there, so "has a licence" means
/// exactly "the access period has been spent":
///
/// <list type="bullet">
/// <item><b>0 to 270 days verified:</b> silence (<see cref="Rung.Silent"/>).</item>
/// <item><b>271 to 335:</b> a quiet line at the bottom of Settings
/// (<see cref="Rung.SettingsLine"/>), including the day you stop being asked.</item>
/// <item><b>336 to 364:</b> one gentle notice up where work is made; the last
/// a new licence will be asked of (<see cref="Rung.PanelNotice"/>).</item>
/// <item><b>365 or more:</b> Settings only for asking; work is never offered as
/// weather again (<see cref="Rung.Capped"/>).</item>
/// </list>
///
/// ALSO the one home for the renewal copy shared across platforms (the Apple
/// notch app renders the same words), so macOS does not grow a third copy.
/// </summary>
public static class RenewalLadder
{
	/// <summary>The first day the quiet line appears.</summary>
	public const int SettingsLineDay = 271;

	/// <summary>The first day a notice appears up where work is made.</summary>
	public const int PanelNoticeDay = 336;

	/// <param name="daysSinceVerified">Whole days since the last successful offline check.</param>
	/// <param name="hasLicence">True when a permanent licence is stored.</param>
	public static Rung Of(int daysSinceVerified, bool hasLicence)
	{
		// Without a stored licence the day count is ignored entirely, so even 400 days stays
		// silent.
		if (!hasLicence) return new Rung.Silent();
		// Thresholds are checked from the highest down; this order keeps the cap ahead of
		// PanelNotice, whose DaysLeft would otherwise reach zero or go negative.
		if (daysSinceVerified >= 365) return new Rung.Capped();
		// DaysLeft counts down to the cap: day 336 gives 29, day 364 gives 1.
		if (daysSinceVerified >= PanelNoticeDay) return new Rung.PanelNotice(365 - daysSinceVerified);
		// Days 271 through 335 land here, carrying the raw count rather than days left.
		if (daysSinceVerified >= SettingsLineDay) return new Rung.SettingsLine(daysSinceVerified);
		// Below 271, including any negative count, stays silent.
		return new Rung.Silent();
	}

	/// <summary>What the rung presents. Settings never stops having things to do.</summary>
	public abstract record Rung
	{
		private Rung() { }

		/// <summary>Nothing quiet, and nothing at all before any money is asked.</summary>
		public sealed record Silent : Rung;

		/// <summary>The quiet line; <see cref="RecentSummary.Copy.RenewalLine"/> carries the words.</summary>
		public sealed record SettingsLine(int DaysSinceVerified) : Rung;

		/// <summary>The one gentle notice up where work is made.</summary>
		public sealed record PanelNotice(int DaysLeft) : Rung;

		/// <summary>From a year verified onward, work speaks of nothing.</summary>
		public sealed record Capped : Rung;
	}
}
