namespace AlviVik.Core.Licensing;

/// <summary>
/// Clear and Revoked are shared instances. Callers test by type, as Effective does. Unconfirmed has
/// value equality, so Unconfirmed(3) equals any other Unconfirmed(3).
/// </summary>
public abstract record RevocationState
{
    /// <summary>A signature-valid list read inside the grace window does not name this licence ID.</summary>
    public static readonly RevocationState Clear = new ClearState();

    /// <summary>The licence ID is in a signature-valid revocation list.</summary>
    public static readonly RevocationState Revoked = new RevokedState();

    /// <summary>A signature-valid list read inside the grace window does not name this licence ID.</summary>
    public sealed record ClearState : RevocationState;

    /// <summary>A signature-valid revocation document names this licence ID.</summary>
    public sealed record RevokedState : RevocationState;

    /// <summary>No signature-valid list was read, or the grace window has passed; <c>Days</c> counts
    /// the whole days since the last signature-valid read.</summary>
    public sealed record Unconfirmed(int Days) : RevocationState;
}
