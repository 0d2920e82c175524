// The settings file holds the licence key, the updates switch and anything after. It sits
// under the user's application data folder rather than in the notes folder, because the
// layout promises that folder stays empty of machinery. The entitlement is carried in the
// key itself (ADR-0027), so losing it after a rebuild costs the owner re-pasting and loses
// nothing that could not be produced again.
namespace AlviVik.Ui.Services;

using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using AlviVik.Core.Licensing;
using AlviVik.Core.Store;
using AlviVik.Core.Text;

/// <summary>Where the settings file sits; a seam so the test never touches the user's file.</summary>
public sealed class SettingsFile {
    /// <summary>The key the licence key is kept under.</summary>
    public const string LicenceKeyName = "licenceKey";

    /// <summary>The key the updates switch is kept under.</summary>
    public const string CheckForUpdatesName = "checkForUpdates";

    /// <summary>The key the dictation switch is kept under.</summary>
    public const string DictationEnabledName = "dictationEnabled";

    /// <summary>The file's path.</summary>
    public string Path { get; }

    /// <summary>Builds over the named file; tests use this with a temporary path.</summary>
    public SettingsFile(string path) => Path = path;

    /// <summary>The real file, shared by the settings window, the parking refusal and status.</summary>
    public static SettingsFile Default() => new(System.IO.Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify),
        "AlviVik", "settings.json"));

    /// <summary>
    /// The key, or null when none is saved. An absent, unreadable or damaged file is Free rather
    /// than an error, because a damaged settings file must never stop the app from recording.
    ///
    /// This parses the key but never checks it against the licence. A pasted key that does not
    /// verify fails closed: the app records as if there were none.
    /// </summary>
    public string? ReadLicenceKey() {
        // Besides a missing file, a root that is not an object, an absent key or a non-string
        // value all read as no key. Only I/O, access and JSON errors are caught; any other
        // exception still propagates.
        try {
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllBytes(Path));
            return doc.RootElement is { ValueKind: JsonValueKind.Object } root
                   && root.TryGetProperty(LicenceKeyName, out JsonElement key)
                   && key.ValueKind == JsonValueKind.String ? key.GetString() : null;
        } catch (Exception exception) when (
                exception is IOException
                || exception is UnauthorizedAccessException
                 or JsonException) {
            return null;
        }
    }

    /// <summary>
    /// The updates switch, on unless the owner turned it off. Unlike the licence key this is
    /// written only on change, so an install that never touched it has no key in the file and
    /// reads the default, checking.
    /// </summary>
    public bool ReadCheckForUpdates() {
        try {
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllBytes(Path));
            // Only a literal JSON false turns checking off. A string "false", 0 or null all read
            // as on.
            return !(doc.RootElement is { ValueKind: JsonValueKind.Object } root
                         && root.TryGetProperty(CheckForUpdatesName, out JsonElement on)
                         && on.ValueKind == JsonValueKind.False);
        } catch (Exception exception) when (
                exception is IOException
                || exception is UnauthorizedAccessException
                 or JsonException) {
            return true;
        }
    }

    /// <summary>Records the updates switch, leaving the licence key where it is.</summary>
    public void WriteCheckForUpdates(bool on) => Update(root => root[CheckForUpdatesName] = on);

    /// <summary>
    /// The global dictation switch, on unless the owner turned it off.
    /// Like the updates switch it is absent until changed, so an install that never touched it
    /// reads on.
    /// </summary>
    public bool ReadDictationEnabled() {
        try {
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllBytes(Path));
            // Same rule as the updates switch: only a literal JSON false turns dictation off.
            return !(doc.RootElement is { ValueKind: JsonValueKind.Object } root
                         && root.TryGetProperty(DictationEnabledName, out JsonElement on)
                         && on.ValueKind == JsonValueKind.False);
        } catch (Exception exception) when (
                exception is IOException
                || exception is UnauthorizedAccessException
                 or JsonException) {
            return true;
        }
    }

    /// <summary>Records the dictation switch, leaving the rest of the file where it is.</summary>
    public void WriteDictationEnabled(bool on) => Update(root => root[DictationEnabledName] = on);

    /// <summary>Saves the key, or removes it when null, leaving the rest of the file alone.</summary>
    public void WriteLicenceKey(string? key) => Update(root => {
        // Null removes the key rather than storing JSON null. Either way, ReadLicenceKey then
        // returns null.
        if (key is null) root.Remove(LicenceKeyName);
        else root[LicenceKeyName] = key;
    });

    // Read, change one key, write back, so an unknown key a later version stored survives
    // being saved by this one. A damaged file is rebuilt rather than refused, because the
    // owner re-pastes from their email and nothing here is irreplaceable.
    private void Update(Action<JsonObject> change) {
        JsonObject root;
        try {
            // Valid JSON that is not an object, such as an array, a number or the literal null, is
            // replaced by an empty object. Its contents are dropped on this write.
            root = JsonNode.Parse(File.ReadAllBytes(Path)) as JsonObject ?? new JsonObject();
        } catch (Exception exception) when (
                exception is IOException
                || exception is UnauthorizedAccessException
                 or JsonException) {
            root = new JsonObject();
        }

        change(root);
        // A first save on a fresh install has no AlviVik folder yet. GetFullPath makes sure even a
        // bare file name yields a directory to create.
        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path))!);
        // The text is indented and ends with a newline, so a hand-edited file and a saved one look
        // alike.
        string text = root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }) + "\n";
        AtomicFile.Write(Path, StrictUtf8.Bytes(text));
    }

    /// <summary>
    /// The licence state the settings window and the tray show, read through the one function
    /// (Licence.EntitlementFor) so the window never claims a licence it could not check.
    /// </summary>
    public Entitlement ReadEntitlement(string buildDate) => Licence.EntitlementFor(ReadLicenceKey(), buildDate);
}
