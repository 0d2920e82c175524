namespace AlviVik.Core.Licensing;

public static partial class LicenseDecision
{
    /// Whether the text is an ISO date naming a day the calendar has (no 2025-02-30).
    public static bool IsRealDay(string s) => UtcDay(s) is not null;
}
