// The entitlement a key grants, and the words the settings window and the tray say about it:
// the state produced once rather than derived separately in each window, because two places
// deriving it is what let one say Licensed while the other said Free.
//
// The headline it builds lives here rather than in XAML so it is a test's to check.
namespace AlviVik.Ui.Services;

using System.Linq;
using AlviVik.Core.Licensing;

/// <summary>The licence, in the words the settings window shows.</summary>
public static class Licence {
    /// <summary>What the window and the tray say while there is no key.</summary>
    public const string FreeHeadline = "Free: recordings up to 5 minutes";

    /// <summary>Shown when what was pasted will not verify, so the owner does not think the key was applied.</summary>
    public const string NotAKey = "That isn't a licence key. Copy the whole key from your email and try again.";

    public const string Saved = "Key saved. It applies from your next recording.";
    /// <summary>
    /// The 5-minute limit is repeated in FreeHeadline, in this message and in two Detail lines, so
    /// all four must change together.
    /// </summary>
    public const string Removed = "Key removed. Recordings stop at 5 minutes again.";

    /// <summary>A file write failed: a read-only disk, a full one, an antivirus lock. Said here
    /// because a thrown refusal on the settings window's own Save reads as the window crashing
    /// rather than as the licence not saving.</summary>
    public const string CouldNotSave = "Couldn't save the key: {0}";

    // The licensing public key keys are verified against.
    private const string PublicKey = "2xgTd/LplHp/Tvyy+EuNFdIZHXZab4H1H3obxn3yeEU=";

    /// <summary>
    /// The entitlement a key produces; Free when there is no key.
    /// </summary>
    /// <param name="key">The stored key, or null.</param>
    /// <param name="buildDate">The build epoch string as core reads it.</param>
    public static Entitlement EntitlementFor(string? key, string buildDate) =>
        string.IsNullOrEmpty(key) ? Entitlement.Free : LicenseVerifier.EntitlementFor(key, buildDate, PublicKey);

    /// <summary>The key the clipboard holds, with the whitespace a copy brings along dropped.</summary>
    public static string Clean(string? pasted) => new(
        (pasted ?? "").Where(c => !char.IsWhiteSpace(c)).ToArray());

    /// <summary>
    /// Whether a key parses and its signature verifies: the check a paste is refused on, so a
    /// mistyped key is said so instead of looking like it was applied and silently ignored.
    /// </summary>
    public static bool IsGenuine(string key) {
        try {
            // Only the signature is checked here, not the build date, so a genuine key can still
            // produce Lapsed or SubscriptionEnded from EntitlementFor. Parse rejects malformed
            // text by throwing LicenseKeyException, while Verify answers false for a bad
            // signature.
            return LicenseVerifier.Verify(LicenseKey.Parse(key), PublicKey);
        } catch (LicenseKeyException) {
            // A key that will not parse counts the same as one whose signature fails, so both get
            // NotAKey. Exceptions of any other type still propagate to the caller.
            return false;
        }
    }

    /// <summary>The headline, from the entitlement the settings window and the tray read.</summary>
    public static string Headline(Entitlement entitlement) => entitlement switch {
        Entitlement.Licensed l => $"Unlocked for {l.Email}",
        Entitlement.Subscribed s => $"Unlocked for {s.Email}",
        _ => FreeHeadline,
    };

    /// <summary>The line under the headline; null for Free, which needs none.</summary>
    public static string? Detail(Entitlement entitlement) => entitlement switch {
        Entitlement.Licensed l => $"Includes updates released until {l.Until}.",
        Entitlement.Subscribed s => $"Monthly plan, paid through {s.PaidThrough}.",
        Entitlement.Lapsed l => $"Your licence covers updates released until {l.Until}. This version is newer, so recordings stop at 5 minutes.",
        Entitlement.SubscriptionEnded e => $"Your monthly plan ended on {e.PaidThrough}. Recordings stop at 5 minutes.",
        _ => null,
    };
}
