/*
 * Checks a parsed license's Ed25519 signature against a base64 public key and maps pasted text to
 * an Entitlement. EntitlementFor parses, verifies, then hands the payload to
 * LicenseDecision.Evaluate. Only text that both parses and verifies reaches that decision;
 * anything else becomes Entitlement.Free.
 */
using System;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;

namespace AlviVik.Core.Licensing;

public static class LicenseVerifier
{
    /// The raw Ed25519 public key, base64. Public key material
    /// is not a secret.
    public const string LicensePublicKey = "2xgTd/LplHp/Tvyy+EuNFdIZHXZab4H1H3obxn3yeEU=";

    /// Raw Ed25519 verification of the signed bytes against the given key.
    public static bool IsValidSignature(byte[] signature, byte[] bytes, string publicKeyBase64)
    {
        byte[] key = SignedEnvelope.Base64Decode(publicKeyBase64);
        // A key that fails to decode or is not exactly KeySize bytes returns false instead of
        // reaching the signer.
        if (key == null || key.Length != Ed25519PublicKeyParameters.KeySize) return false;
        // An ArgumentException from signer setup or verification also becomes false rather than
        // propagating.
        try
        {
            var verifier = new Ed25519Signer();
            verifier.Init(false, new Ed25519PublicKeyParameters(key, 0));
            verifier.BlockUpdate(bytes, 0, bytes.Length);
            return verifier.VerifySignature(signature);
        }
        catch (ArgumentException) { return false; }
    }

    public static bool Verify(ParsedLicense parsed, string publicKeyBase64)
        => IsValidSignature(parsed.Signature, parsed.SignedBytes, publicKeyBase64);

    /// Paste-time resolution: any verification failure folds into free.
    public static Entitlement EntitlementFor(string text, string buildDate, string publicKeyBase64)
    {
        ParsedLicense parsed;
        try { parsed = LicenseKey.Parse(text); }
        catch (LicenseKeyException) { return Entitlement.Free; }
        return Verify(parsed, publicKeyBase64) ? LicenseDecision.Evaluate(parsed.Payload, buildDate) : Entitlement.Free;
    }

    /// <summary>
    /// Follows the same flow as the overload above, but also passes today and the listed
    /// paid-through date to the decision.
    /// </summary>
    public static Entitlement EntitlementFor(string text, string buildDate, string today, string? listedPaidThrough, string publicKeyBase64)
    {
        ParsedLicense parsed;
        try { parsed = LicenseKey.Parse(text); }
        catch (LicenseKeyException) { return Entitlement.Free; }
        return Verify(parsed, publicKeyBase64) ? LicenseDecision.Evaluate(parsed.Payload, buildDate, today, listedPaidThrough) : Entitlement.Free;
    }
}
