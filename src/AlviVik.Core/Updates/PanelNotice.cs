using System.Globalization;

namespace AlviVik.Core.Updates;

/// <summary>
/// What, if anything, the menu bar panel has to say about updates.
///
/// <para>
/// <b>Only one thing at a time.</b> There is exactly one line of dimmed text
/// under the audio source on the panel, and two notices competing for it
/// would mean one of them quietly loses. The product decision is the other
/// way round: the install takes the line, because it is the one you have
/// to act on.
/// </para>
///
/// <para>
/// The priority order ends with <see cref="Silent"/> rather than with a
/// nullable field, and that is deliberate. Silence is a value, not the
/// absence of a value, so a caller can never forget to check, and
/// <see cref="IsSomething"/> is a property rather than a null test that has
/// to travel with every use.
/// </para>
/// </summary>
public abstract record PanelNotice
{
    /// <summary>
    /// Private constructor: only the records nested here can derive, so the switches below see a
    /// closed set of kinds.
    /// </summary>
    private PanelNotice() { }

    public sealed record Silent : PanelNotice;

    /// <summary>
    /// The install owns the panel. Nothing else speaks until it is done,
    /// because an "update available" line appearing above "Installing…" is
    /// two instructions where only one is wanted.
    /// </summary>
    public sealed record Installing(UpdateInstallStep Step) : PanelNotice;

    /// <summary>
    /// Grace, not a wall. Nothing is blocked.
    /// </summary>
    public sealed record Renewal(int DaysLeft) : PanelNotice;

    public sealed record WhatsNewNotice(string Version, string Notes) : PanelNotice;

    /// <summary>
    /// There is something to tell the user about updating.
    /// </summary>
    public sealed record Update(UpdateNotice.Notice Notice) : PanelNotice;

    /// <summary>
    /// Input to Resolve, not a notice itself; Resolve copies its fields into a WhatsNewNotice.
    /// </summary>
    public sealed record WhatsNew(string Version, string Notes);

    /// <summary>
    /// Checks run in priority order and the first match takes the panel line, so reordering them
    /// changes which notice wins.
    /// </summary>
    public static PanelNotice Resolve(UpdateInstallStep install,
                                      int? renewalDaysLeft,
                                      UpdateNotice.Notice update,
                                      WhatsNew? whatsNew)
    {
        // Any step other than Idle wins outright, ahead of renewal and update notices.
        if (install is not UpdateInstallStep.Idle) return new Installing(install);

        // Null means no renewal is due. Any value, zero or negative included, yields Renewal and
        // outranks what's-new and update notices.
        if (renewalDaysLeft is int days) return new Renewal(days);

        if (whatsNew is not null) return new WhatsNewNotice(whatsNew.Version, whatsNew.Notes);

        if (update is not UpdateNotice.Notice.None) return new Update(update);

        // Reached only when install is Idle, both nullable inputs are null and update is None.
        return new Silent();
    }

    // Single source of truth for everything a notice looks like.

    public bool IsSomething => this is not Silent;

    /// <summary>
    /// Day count uses the invariant culture; only exactly 1 reads "1 day", so 3 gives "3 days".
    /// Update kinds not matched here fall to the empty arm, yet IsSomething stays true for them.
    /// </summary>
    public string Text => this switch
    {
        Silent => "",
        Installing i => i.Step.UserFacingText,
        Renewal r => "Connect to the internet within " +
                     (r.DaysLeft == 1 ? "1 day" : r.DaysLeft.ToString(CultureInfo.InvariantCulture) + " days") +
                     " to keep getting updates. Recording isn't affected.",
        WhatsNewNotice w => string.IsNullOrEmpty(w.Notes)
            ? $"Updated to AlviVik {w.Version}."
            : $"Updated to AlviVik {w.Version}. {w.Notes}",
        Update { Notice: UpdateNotice.Notice.Available a } =>
            $"AlviVik {a.Version} is available.",
        Update { Notice: UpdateNotice.Notice.AvailableOutsideWindow o } =>
            $"AlviVik {o.Version} is available. Your year of updates ended on {o.Until}. " +
            $"Every version released up to then keeps working, unlimited, forever. Version {o.Version} " +
            $"came out after that, so it records up to five minutes until you renew.",
        _ => "",
    };

    /// <summary>The renewal action; true updates carry no buttons at all.</summary>
    public bool OffersRenewal => this is Update { Notice: UpdateNotice.Notice.AvailableOutsideWindow };

    /// <summary>
    /// Whether acting on this notice changes what the app can record. The
    /// panel holds a second confirmation in front of such an action, and the
    /// way the two outcomes line up with the action buttons is enforced in
    /// one place.
    /// </summary>
    public bool CarriesAConsequence => this switch
    {
        Renewal or Update { Notice: UpdateNotice.Notice.AvailableOutsideWindow } => true,
        Installing i => i.Step.IsTerminal,
        _ => false,
    };
}
