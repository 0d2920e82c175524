using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using static AlviVik.Core.Store.NoteTimestamp;

namespace AlviVik.Core.Licensing;

/// A structurally valid but unsigned revocation document. It contributes nothing until LicenseVerifier.IsValidSignature accepts exactly SignedBytes.
public sealed record ParsedRevocation(RevocationList List, byte[] SignedBytes, byte[] Signature);

/// The verified revocation list: its version, its issue instant and the listed ids.
public sealed record RevocationList(long Version, long At, IReadOnlySet<string> Ids)
{
    /// <summary>
    /// Compares the id sets by content; the default record equality would compare the set
    /// references.
    /// </summary>
    public bool Equals(RevocationList? other)
        => other is not null && Version == other.Version && At == other.At && Ids.SetEquals(other.Ids);

    /// <summary>
    /// Count only, which equal sets always share, so it stays consistent with Equals.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(Version, At, Ids.Count);
}

/// Why a revocation document was refused.
public sealed class RevocationDocumentException(LicenseKeyErrorKind kind, long value = 0) : Exception
{
    public LicenseKeyErrorKind Kind { get; } = kind;
    public long Value { get; } = value;
}

/// Parses and verifies the signed revocation document, with a bounded UTC `at` parser below.
public static class RevocationDocument
{
    public const string Prefix = "MNR1";
    public const int CurrentVersion = 1;

    public static ParsedRevocation Parse(string text)
    {
        var parts = SignedEnvelope.Split(text);
        // Exactly three parts, the first being the MNR1 prefix.
        if (parts.Length != 3 || parts[0] != Prefix)
            throw new RevocationDocumentException(LicenseKeyErrorKind.Malformed);

        // Decode first so a structural failure reports as Malformed, not a signature length.
        var signed = SignedEnvelope.Base64UrlDecode(parts[1]);
        var sig = SignedEnvelope.Base64UrlDecode(parts[2]);
        if (signed is null || sig is null)
            throw new RevocationDocumentException(LicenseKeyErrorKind.Malformed);
        // The actual length is carried in Value for the error report.
        if (sig.Length != 64)
            throw new RevocationDocumentException(LicenseKeyErrorKind.BadSignatureLength, sig.Length);

        // The signed body's own 'v'. Anything but 1 (including a missing or non-integer one) is refused.
        var body = SignedEnvelope.Object(signed);
        if (body is null || SignedEnvelope.Int(body, "v") is not { } version1)
            throw new RevocationDocumentException(LicenseKeyErrorKind.Malformed);
        if (version1 != CurrentVersion)
            throw new RevocationDocumentException(LicenseKeyErrorKind.UnsupportedVersion, version1);

        // Required. Absent → Malformed.
        if (SignedEnvelope.String(body, "at") is not { } atText
            || Instant(atText) is not { } at
            || SignedEnvelope.StringArray(body, "ids") is not { } raw)
            throw new RevocationDocumentException(LicenseKeyErrorKind.Malformed);

        // Normalize each id to Unicode Normalization Form C so a composed/decomposed variant matches.
        var ids = new HashSet<string>(StringComparer.Ordinal);
        // Ordinal set after NFC, so ids differing only in composition collapse into one entry.
        foreach (var id in raw) ids.Add(id.Normalize(NormalizationForm.FormC));

        return new ParsedRevocation(new RevocationList(version1, at, ids), signed, sig);
    }

    /// The verified list, or null (absent, malformed, unsupported version, or forged).
    public static RevocationList? Verified(string text, string publicKeyBase64)
    {
        ParsedRevocation parsed;
        // Only RevocationDocumentException is turned into null; other exceptions propagate.
        try { parsed = Parse(text); }
        catch (RevocationDocumentException) { return null; }   // any failure ⇒ no list
        // The signature is checked over the exact decoded bytes, not a re-serialization of the
        // body.
        return LicenseVerifier.IsValidSignature(parsed.Signature, parsed.SignedBytes, publicKeyBase64) ? parsed.List : null;
    }

    /// A yyyy-MM-ddTHH:mm:ssZ timestamp as UTC epoch seconds, or null.
    public static long? Instant(string s)
    {
        if (s.Length != 20 || s[4] != '-' || s[7] != '-' || s[10] != 'T' || s[13] != ':' || s[16] != ':' || s[19] != 'Z')
            return null;
        // Positions of the fourteen digits, skipping the separators checked above.
        int[] digits = [0, 1, 2, 3, 5, 6, 8, 9, 11, 12, 14, 15, 17, 18];
        foreach (var i in digits) if (!char.IsNumber(s[i])) return null;
        int Number(int start, int length)
            => Int32.TryParse(s.AsSpan(start, length), System.Globalization.NumberStyles.None,
                System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : 0;
        var year = Number(0, 4);
        var month = Number(5, 2);
        var day = Number(8, 2);
        // Months and days outside their range roll over into the following ones.
        long months = year * 12L + (month - 1);
        // Floor keeps the split correct; e.g. month 13 of 2024 gives months 24300, so year 2025,
        // month 1.
        var normalizedYear = (int)Math.Floor(months / 12d);
        var normalizedMonth = (int)(months - normalizedYear * 12L) + 1;
        // Day overflow carries by plain addition: 2024-02-30 is February 1 plus 29 days, which is
        // March 1.
        var midnight = DaysFromCivil(normalizedYear, normalizedMonth, 1) + (day - 1);
        // Hours, minutes and seconds are not range-checked either, so 25:00:00 carries into the
        // next day.
        return midnight * 86400L + Number(11, 2) * 3600L + Number(14, 2) * 60L + Number(17, 2);
    }
}
