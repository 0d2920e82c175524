using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;

namespace AlviVik.Core.Updates;

/// <summary>
/// Checks a downloaded file against what the feed promised: length, then SHA-256, then Ed25519. The
/// public key is baked into the app, so the signature is the real gate: a feed that lies about a
/// file's hash cannot produce a matching signature on it. Order is deliberate — cheap before
/// expensive. Ed25519 via BouncyCastle.
/// </summary>
public static class AppUpdateVerifier
{
    /// <summary>The 32-byte Ed25519 public key whose private half signs every file in the feed.</summary>
    public const string PublicKeyBase64 = "BzRhtpHU78SkkMOa09A+fwhIboe34wQHE1Bh/8kFe5M=";

    /// <summary>True when the file is exactly the expected bytes and the signature over them is genuine.</summary>
    public static bool Verify(string filePath, AppUpdateFile expected, string? publicKeyBase64 = PublicKeyBase64)
    {
        ArgumentNullException.ThrowIfNull(expected);
        var info = new FileInfo(filePath);
        // The size check avoids reading a file that cannot match.
        if (!info.Exists || info.Length != expected.Bytes) return false;

        byte[] pub, sig;
        try
        {
            pub = Convert.FromBase64String(publicKeyBase64!);
            sig = Convert.FromBase64String(expected.Signature);
        }
        catch (FormatException)
        {
            return false;    // a malformed base64 is a verification failure, not a crash
        }
        // An Ed25519 signature is always 64 bytes; any other size cannot verify.
        if (pub.Length != Ed25519PublicKeyParameters.KeySize || sig.Length != 64)
            return false;

        using var hash = IncrementalHash.CreateHash(HashAlgorithmName.SHA256);
        var verifier = new Ed25519Signer();
        // false puts the signer in verify mode.
        verifier.Init(false, new Ed25519PublicKeyParameters(pub, 0));
        // One 1 MiB pass feeds both the hash and the signer, so the file is read once.
        var buffer = new byte[1 << 20];
        using (var stream = File.OpenRead(filePath))
        {
            int read;
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                hash.AppendData(buffer, 0, read);
                verifier.BlockUpdate(buffer, 0, read);
            }
        }
        // The feed's hash must be lowercase hex to match; && skips the signature check when the
        // hash already differs.
        return Convert.ToHexStringLower(hash.GetHashAndReset()) == expected.Sha256
               && verifier.VerifySignature(sig);
    }
}
