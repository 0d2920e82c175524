/*
 * Updates pause only for a licence whose days since verification reach 365.
 */
namespace AlviVik.Core.Updates;

public static class UpdateGate
{
	public const int PauseDay = 365;



	public static bool UpdatesPaused(bool hasLicence, int daysSinceVerified)
	{
		return hasLicence && daysSinceVerified >= PauseDay;
	}
}
