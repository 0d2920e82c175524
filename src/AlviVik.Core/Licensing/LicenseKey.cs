/*
 * Turns a pasted license key into a ParsedLicense by splitting it into three parts, checking the
 * prefix, base64url-decoding the payload and signature, and reading the JSON payload fields. Every
 * failure throws LicenseKeyException with a kind and, where useful, the offending number. The
 * signature itself is not checked here; callers verify it with the returned SignedBytes and
 * Signature.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace AlviVik.Core.Licensing;

public sealed record LicensePayload(long Version, string Id, string Email, string UpdatesUntil, string? PaidThrough = null);
public sealed record ParsedLicense(LicensePayload Payload, byte[] SignedBytes, byte[] Signature);

/// <summary>
/// Value carries the failing number, such as the signature length or the unsupported version, and
/// is 0 for Malformed.
/// </summary>
public sealed class LicenseKeyException(LicenseKeyErrorKind kind, long value) : Exception(null, null)
{
    public LicenseKeyErrorKind Kind { get; } = kind;
    public long Value { get; } = value;
}

public static class LicenseKey
{
    public const string Prefix = "MNL1";
    public const int CurrentVersion = 1;
    public static readonly IReadOnlySet<long> SupportedVersions = new HashSet<long> { 1, 2 };

    public static ParsedLicense Parse(string text)
    {
        string[] parts = SignedEnvelope.Split(text);
        if (parts.Length != 3 || parts[0] != Prefix)
            throw new LicenseKeyException(LicenseKeyErrorKind.Malformed, 0);
        byte[] payload = SignedEnvelope.Base64UrlDecode(parts[1]), signature = SignedEnvelope.Base64UrlDecode(parts[2]);
        if (payload == null || signature == null) throw new LicenseKeyException(LicenseKeyErrorKind.Malformed, 0);
        // Ed25519 signatures are 64 bytes, so any other length is reported with the actual length
        // before the payload is read.
        if (signature.Length != 64) throw new LicenseKeyException(LicenseKeyErrorKind.BadSignatureLength, signature.Length);
        if (SignedEnvelope.Object(payload) is not { } fields || SignedEnvelope.Int(fields, "v") is not { } version)
            throw new LicenseKeyException(LicenseKeyErrorKind.Malformed, 0);
        if (!SupportedVersions.Contains(version)) throw new LicenseKeyException(LicenseKeyErrorKind.UnsupportedVersion, version);
        string? id = SignedEnvelope.String(fields, "id"), email = SignedEnvelope.String(fields, "em");
        if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(email)) throw new LicenseKeyException(LicenseKeyErrorKind.Malformed, 0);
        string? updates = IsoDate("uu", fields);
        // Version 1 requires uu and ignores pt. Any other supported version requires pt and leaves
        // uu optional, so UpdatesUntil may be null for it.
        string? paid = version == CurrentVersion ? null : IsoDate("pt", fields);
        if (version == CurrentVersion ? updates == null : paid == null) throw new LicenseKeyException(LicenseKeyErrorKind.Malformed, 0);
        return new ParsedLicense(new LicensePayload(version, id, email, updates, paid), payload, signature);
    }

    /// <summary>
    /// Returns null when the key is absent. A value that is present but is not a string in
    /// IsIsoDate form throws Malformed rather than being skipped.
    /// </summary>
    private static string IsoDate(string key, Dictionary<string, JsonElement> fields)
    {
        if (!fields.TryGetValue(key, out var value)) return null;
        if (value.ValueKind != JsonValueKind.String || value.GetString() is not { } date || !IsIsoDate(date))
            throw new LicenseKeyException(LicenseKeyErrorKind.Malformed, 0);
        return date;
    }

    /// Four digits, '-', two digits, '-', two digits, counted over text elements.
    public static bool IsIsoDate(string s)
    {
        var clusters = new List<string>();
        var elements = StringInfo.GetTextElementEnumerator(s);
        while (elements.MoveNext()) clusters.Add((string)elements.Current);
        // A position counts as a digit when its text element starts with a char.IsNumber
        // character. For example, "1234-56-78" passes, while "1234-5-678" fails at position 7.
        bool Integer(string c) => c.Length > 0 && char.IsNumber(c, 0);
        return clusters.Count == 10 && clusters[4] == "-" && clusters[7] == "-"
            && new[] { 0, 1, 2, 3, 5, 6, 8, 9 }.All(i => Integer(clusters[i]));
    }
}
