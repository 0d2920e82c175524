using System.Text;
using System.Text.Json;

namespace AlviVik.Core.Licensing;

/// <summary>
/// The signed subscription list: for each id, the day it is paid through.
/// </summary>
public sealed record SubscriptionList(
    long Version,
    long At,
    IReadOnlyDictionary<string, string> Paid)
{
    /// <summary>
    /// Paid is compared by content, independent of order. Default record equality would compare the
    /// dictionary references.
    /// </summary>
    public bool Equals(SubscriptionList? other) =>
        other is not null
        && Version == other.Version
        && At == other.At
        && Paid.Count == other.Paid.Count
        && Paid.All(p => other.Paid.TryGetValue(p.Key, out var day) && day == p.Value);

    /// <summary>
    /// The hash uses only fields that Equals compares, so equal lists hash alike.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(Version, At, Paid.Count);
}

/// <summary>
/// A parsed document together with its exact signed payload bytes and signature, so a caller can
/// verify them and persist them verbatim.
/// </summary>
public sealed record ParsedSubscription(SubscriptionList List, byte[] SignedBytes, byte[] Signature);

/// <summary>A malformed document carries no value; version and length carry the value read.</summary>
public sealed class SubscriptionDocumentException(LicenseKeyErrorKind kind, long value) : Exception
{
    public LicenseKeyErrorKind Kind { get; } = kind;
    public long Value { get; } = value;
}

public static class SubscriptionDocument
{
    /// <summary>Leading piece of a subscription document.</summary>
    public const string Prefix = "MNS1";

    public const int CurrentVersion = 1;

    /// <summary>Parses and version-checks, without verifying the signature. A malformed document
    /// carries a kind and no value; a bad signature length carries the length read; an unsupported
    /// version carries the version read. Members other than "v", "at" and "paid" are ignored.</summary>
    public static ParsedSubscription Parse(string text)
    {
        var pieces = SignedEnvelope.Split(text);
        // The prefix is compared ordinally after white space has been removed. A fourth piece
        // makes the document malformed.
        if (pieces.Length != 3 || pieces[0] != Prefix)
        {
            throw new SubscriptionDocumentException(LicenseKeyErrorKind.Malformed, 0);
        }

        var payload = SignedEnvelope.Base64UrlDecode(pieces[1]);
        var signature = SignedEnvelope.Base64UrlDecode(pieces[2]);
        if (payload is null || signature is null)
        {
            throw new SubscriptionDocumentException(LicenseKeyErrorKind.Malformed, 0);
        }

        // The length is checked before the JSON is parsed, so a wrong-length signature reports
        // BadSignatureLength even when the payload is also bad.
        if (signature.Length != SignedEnvelope.SignatureLength)
        {
            throw new SubscriptionDocumentException(LicenseKeyErrorKind.BadSignatureLength, signature.Length);
        }

        if (SignedEnvelope.Object(payload) is not { } fields
            || SignedEnvelope.Int(fields, "v") is not { } version)
        {
            throw new SubscriptionDocumentException(LicenseKeyErrorKind.Malformed, 0);
        }

        // Version is checked before "at" and "paid", so an unsupported version is reported even if
        // those members are missing.
        if (version != CurrentVersion)
        {
            throw new SubscriptionDocumentException(LicenseKeyErrorKind.UnsupportedVersion, version);
        }

        // "at" must be a JSON string, read with the same instant parser as revocation documents.
        if (SignedEnvelope.String(fields, "at") is not { } atText
            || RevocationDocument.Instant(atText) is not { } at
            || !fields.TryGetValue("paid", out var paidValue)
            || paidValue.ValueKind != JsonValueKind.Object)
        {
            throw new SubscriptionDocumentException(LicenseKeyErrorKind.Malformed, 0);
        }

        // Ids are stored as written, with no normalisation, and PaidThrough looks them up
        // ordinally.
        var paid = new Dictionary<string, string>(StringComparer.Ordinal);
        foreach (var member in paidValue.EnumerateObject())
        {
            // One bad entry rejects the whole document. An empty "paid" object is accepted.
            if (member.Value.ValueKind != JsonValueKind.String
                || member.Value.GetString() is not { } paidDay
                || !LicenseDecision.IsRealDay(paidDay))
            {
                throw new SubscriptionDocumentException(LicenseKeyErrorKind.Malformed, 0);
            }

            // A repeated id keeps its first value.
            paid.TryAdd(member.Name, paidDay);
        }

        // The decoded payload bytes are kept as received, so the signature is checked against
        // exactly what was signed rather than re-serialised JSON.
        return new ParsedSubscription(new SubscriptionList(version, at, paid), payload, signature);
    }

    /// <summary>The verified list, or null when the document fails to parse or its signature fails.</summary>
    public static SubscriptionList? Verified(string text, string publicKeyBase64)
    {
        ParsedSubscription parsed;
        try
        {
            parsed = Parse(text);
        }
        catch (SubscriptionDocumentException)
        {
            return null;
        }

        // The signature is only checked after a successful parse, and a failure yields null rather
        // than an exception.
        return LicenseVerifier.IsValidSignature(parsed.Signature, parsed.SignedBytes, publicKeyBase64)
            ? parsed.List
            : null;
    }

    /// <summary>The day the id is paid through in a verified document, or null when there is no
    /// document, it does not verify, or it does not list the id.</summary>
    public static string? PaidThrough(string id, string? document, string publicKeyBase64)
    {
        if (document is null
            || Verified(document, publicKeyBase64) is not { } list
            || !list.Paid.TryGetValue(id, out var paidThrough))
        {
            return null;
        }

        return paidThrough;
    }

    /// <summary>Whether a freshly fetched verified list should replace the stored one:
    /// strictly newer by "at", or nothing stored yet.</summary>
    public static bool ShouldApply(SubscriptionList fetched, long? storedListAt) =>
        storedListAt is { } at ? fetched.At > at : true;
}
