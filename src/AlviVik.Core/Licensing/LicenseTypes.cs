using System;
using System.Linq;
using System.Text.Json;

namespace AlviVik.Core.Licensing;

// ============================================================================
// Entitlement
// ============================================================================

/// What the installed copy is entitled to, decided from the key and the baked build date.
public abstract record Entitlement
{
    /// <summary>
    /// One shared instance; being a record, any FreeTier compares equal to it.
    /// </summary>
    public static readonly Entitlement Free = new FreeTier();

    public sealed record FreeTier : Entitlement;

    /// Key present and the build is within updates_until.
    public sealed record Licensed(string Email, string Until) : Entitlement;

    /// A subscription is paid through a date; the copy keeps working until then plus a short grace for renewal.
    public sealed record Subscribed(string Email, string PaidThrough) : Entitlement;

    /// Key present, but the build is dated after updates_until.
    public sealed record Lapsed(string Email, string Until) : Entitlement;

    /// A subscription ended and the key carries no update line to fall back to.
    public sealed record SubscriptionEnded(string Email, string PaidThrough) : Entitlement;

    /// Only a current licence or a running subscription lifts the cap.
    public bool Unlimited => this is Licensed or Subscribed;
}

/// Turns a license payload into an entitlement.
public static partial class LicenseDecision
{
    /// <summary>
    /// Fourteen is shorter than any month, so the cap crosses at most one month boundary.
    /// </summary>
    public const int MonthlyGraceDays = 14;

    /// Decides from the payload, the baked build date, today's date and the paid-through date from the revocation list.
    public static Entitlement Evaluate(LicensePayload payload, string buildDate, string today, string listedPaidThrough)
    {
        // A v1 key is decided by updates_until alone; neither its paid_through nor the listing applies to it.
        if (payload.Version == 1)
            return Evaluate(payload, buildDate);

        var paidThrough = payload.PaidThrough;

        // An unreadable paid_through or today skips the subscription path entirely.
        if (paidThrough is not null && LicenseKey.IsIsoDate(paidThrough) && LicenseKey.IsIsoDate(today))
        {
            // The listed date can only extend the key's date, never shorten it.
            var effective = EffectivePaidThrough(paidThrough, listedPaidThrough);
            var cap = UtcCapDate(effective);
            if (cap is not null)
            {
                // Both are yyyy-MM-dd, so ordinal order is date order; the cap day itself is still
                // covered.
                if (String.CompareOrdinal(today, cap) <= 0)
                    return new Entitlement.Subscribed(payload.Email, effective);
                // Past the cap, a key with updates_until falls back to that purchase; one without has nothing to fall back to.
                return payload.UpdatesUntil is not null
                    ? Evaluate(payload, buildDate)
                    : new Entitlement.SubscriptionEnded(payload.Email, effective);
            }
        }

        // No usable paid_through: decided by updates_until, or Free without one.
        if (payload.UpdatesUntil is null) return Entitlement.Free;
        return Evaluate(payload, buildDate);
    }

    /// The later of the key's own date and the list's, refusing anything that is not a real calendar day so a malformed entry cannot shorten anyone's access.
    public static string EffectivePaidThrough(string key, string? listed)
        => listed is not null && IsRealDay(listed) && String.CompareOrdinal(listed, key) > 0
            ? listed
            : key;

    private static (int Y, int M, int D)? UtcDay(string s)
    {
        if (!LicenseKey.IsIsoDate(s)) return null;
        var p = s.Split('-');
        if (p.Length != 3) return null;
        // NumberStyles.None refuses signs and whitespace; any of the three failing returns null.
        if (!(Int32.TryParse(p[0], System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out var y)
              & Int32.TryParse(p[1], System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out var m)
              & Int32.TryParse(p[2], System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out var d))) return null;
        // Impossible days such as 2023-02-29 give null, so no cap is formed and the decision falls
        // through to updates_until.
        return m is < 1 or > 12 || d < 1 || d > DaysInMonth(y, m) ? null : (y, m, d);
    }

    /// The inclusive last day: the paid-through date plus the grace, walked forward on the calendar.
    public static string CapDate(string paidThrough) => UtcCapDate(paidThrough) ?? "";

    private static int DaysInMonth(int y, int m) => m switch
    {
        2 => (y % 4 == 0 && (y % 100 != 0 || y % 400 == 0)) ? 29 : 28,
        4 or 6 or 9 or 11 => 30,
        _ => 31,
    };

    /// <summary>
    /// Null when paidThrough is not a real calendar day.
    /// </summary>
    private static string? UtcCapDate(string paidThrough)
    {
        if (UtcDay(paidThrough) is not (int y, int m, int d)) return null;
        d += MonthlyGraceDays;
        // One subtraction suffices since the grace is under 28 days: 2024-12-20 gives day 34,
        // minus 31, so 2025-01-03.
        if (d > DaysInMonth(y, m)) { d -= DaysInMonth(y, m); if (++m > 12) { m = 1; y++; } }
        return String.Create(System.Globalization.CultureInfo.InvariantCulture, $"{y:D4}-{m:D2}-{d:D2}");
    }

    /// Decides a perpetual key from updates_until and the build's date.
    public static Entitlement Evaluate(LicensePayload payload, string buildDate)
    {
        var until = payload.UpdatesUntil;

        // Any missing or malformed date resolves toward less entitlement: Free.
        if (until is null || !LicenseKey.IsIsoDate(buildDate) || !LicenseKey.IsIsoDate(until))
            return Entitlement.Free;

        // Ordinal compare of two ISO yyyy-MM-dd strings, which is chronological here; a build on or before the date is Licensed.
        if (String.CompareOrdinal(buildDate, until) <= 0)
            return new Entitlement.Licensed(payload.Email, until);

        // Build dated after updates_until: the key is kept but gives no unlimited use.
        return new Entitlement.Lapsed(payload.Email, until);
    }
}
