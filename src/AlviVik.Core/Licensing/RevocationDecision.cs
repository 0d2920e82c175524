using System.Text;

namespace AlviVik.Core.Licensing;

public static class RevocationDecision
{
    /// <summary>Grace window.</summary>
    public const int GraceDays = 365;

    /// <summary>The state for a caller holding the already-read document. Raw text goes through
    /// <see cref="RevocationDocument.Verified"/> first.</summary>
    /// <param name="checkedAt">When the licence's hosting last yielded a signature-valid revocation
    /// document (Unix seconds), or null if it never has, which counts as zero days.</param>
    public static RevocationState State(string? document, string licenseId, double? checkedAt, double now, string publicKeyBase64)
    {
        // Computed first because both Unconfirmed results below carry it. A null checkedAt gives
        // 0.
        var days = DaysSince(checkedAt, now);
        RevocationList list;
        // A missing or unverifiable document is Unconfirmed whatever the day count. The grace
        // window never turns it into Clear.
        if (document is null || RevocationDocument.Verified(document, publicKeyBase64) is not { } verified)
        {
            return new RevocationState.Unconfirmed(days);
        }

        list = verified;
        // Only the looked-up id is normalised; list entries are matched as the list holds them.
        // Revocation is checked before grace, so a listed id is Revoked even after the window has
        // passed.
        if (list.Ids.Contains(NormalizeOrSelf(licenseId)))
        {
            return RevocationState.Revoked;
        }

        // 364 days gives Clear; 365 gives Unconfirmed(365).
        return days < GraceDays ? RevocationState.Clear : new RevocationState.Unconfirmed(days);
    }

    // Normalises the id to NFC before the set lookup; a string that cannot be normalised
    // is compared as written.
    private static string NormalizeOrSelf(string licenseId)
    {
        try
        {
            // Normalize throws ArgumentException on text with invalid code points, such as a lone
            // surrogate.
            return licenseId.Normalize(NormalizationForm.FormC);
        }
        catch (ArgumentException)
        {
            return licenseId;
        }
    }

    /// <summary>The entitlement after revocation is applied on top of signature validity:
    /// revocation does not hide a signature-valid unlimited stamp, it removes that power.</summary>
    public static Entitlement Effective(Entitlement entitlement, RevocationState state)
    {
        // Only an unlimited entitlement is downgraded. A limited one, or any entitlement under
        // Clear or Unconfirmed, passes through unchanged. This matches on the RevokedState type,
        // not the shared instance.
        return entitlement.Unlimited && state is RevocationState.RevokedState ? Entitlement.Free : entitlement;
    }

    /// <summary>Whether a freshly fetched signature-valid list should replace the stored one:
    /// strictly newer by "at", or nothing stored yet.</summary>
    public static bool ShouldApply(RevocationList fetched, long? storedListAt) =>
        storedListAt is { } at ? fetched.At > at : true;

    /// <summary>Whole days elapsed since the last signature-valid authority read, rounded down;
    /// 0 when there is no signed check or when "now" precedes it (skewed local clock).</summary>
    public static int DaysSince(double? checkedAt, double now)
    {
        if (checkedAt is not { } at)
        {
            return 0;
        }

        var elapsed = now - at;
        // The cast truncates: 172799 seconds elapsed is 1 day, and 172800 is 2.
        return elapsed <= 0 ? 0 : (int)(elapsed / 86400);
    }
}
