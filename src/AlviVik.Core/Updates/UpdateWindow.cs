/*
 * Decides whether a build falls in a licence's update window: a null end date gives Unlicensed, a
 * well-formed build date on or before a well-formed end date gives Covered, and anything else
 * gives Lapsed.
 */
using System.Linq;

using AlviVik.Core.Text;


namespace AlviVik.Core.Updates;

public abstract record UpdateWindow
{
	public sealed record Unlicensed : UpdateWindow;

	public sealed record Covered : UpdateWindow;

	public sealed record Lapsed(string Until) : UpdateWindow;



	/// <summary>
	/// The private constructor limits subclasses to the three nested records.
	/// </summary>
	private UpdateWindow()
	{
	}



	public static UpdateWindow Of(string buildDate, string updatesUntil)
	{
		if (updatesUntil == null)
			return new Unlicensed();

		return buildDate is not null && IsIsoDate(buildDate) && IsIsoDate(updatesUntil) && SwiftText.Compare(buildDate, updatesUntil) <= 0
			? new Covered()
			: new Lapsed(updatesUntil);
	}

	private static bool IsIsoDate(string s)
	{
		var parts = s.Split('-');

		if (parts.Length != 3)
			return false;

		var chars    = parts.Select(SwiftText.Characters).ToList();

		if (chars[0].Length != 4 ||
		    chars[1].Length != 2 ||
		    chars[2].Length != 2)
			return false;

		if (!chars.All(p => p.All(SwiftText.IsNumber)))
			return false;

		// Month and day are only range-checked, so 2024-02-31 still passes.
		return SwiftInt.Parse(parts[1]) is >= 1 and <= 12 && SwiftInt.Parse(parts[2]) is >= 1 and <= 31;
	}
}
