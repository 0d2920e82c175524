/*
 * Maps an update-check decision and an update window to a notice, giving None for any decision
 * other than UpdateAvailable.
 */
namespace AlviVik.Core.Updates;

public static class UpdateNotice
{
	public abstract record Notice
	{
		public sealed record None : Notice;

		public sealed record Available(string Version, string Url) : Notice;

		public sealed record AvailableOutsideWindow(string Version, string Url, string Until) : Notice;
	}
	public static Notice Of(UpdateCheck.Decision decision, UpdateWindow window)
	{
		if (decision is not UpdateCheck.Decision.UpdateAvailable updateAvailable)
			return new Notice.None();

		// Unlicensed and Covered windows both give a plain Available notice; only Lapsed adds its
		// Until date.
		return window is not UpdateWindow.Lapsed lapsed
			? new Notice.Available(updateAvailable.Version, updateAvailable.Url)
			: new Notice.AvailableOutsideWindow(updateAvailable.Version, updateAvailable.Url, lapsed.Until);
	}
}
