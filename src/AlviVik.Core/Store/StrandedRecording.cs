namespace AlviVik.Core.Store;

using AlviVik.Core.Text;
using System.Security.Cryptography;

/// <summary>
/// What purge_abandoned_recordings salvages from a dead process: a hidden microphone part,
/// named <c>.&lt;stem&gt;.part.&lt;ext&gt;</c>, whose stem is the session's timestamped
/// identifier and for which neither the visible audio nor its sidecar exists.
/// </summary>
public sealed record StrandedRecording(string HiddenName, string Stem, string FileExtension, string StartedAtIso)
{
    private static readonly string[] MicrophonePartExtensions = ["m4a", "wav", "caf"];

    /// <summary>The name the part is reported under while it is still recording.</summary>
    public string VisibleName => Stem + "." + FileExtension;

    public string SidecarName => Stem + ".json";

    public static List<StrandedRecording> StrandedInboxRecordings(IReadOnlyList<string> names)
    {
        HashSet<string> present = new(names, StringComparer.Ordinal);
        // A part is stranded only when neither its visible name nor its sidecar appears anywhere
        // in the same listing. The input order is kept.
        return [.. names.Select(Parse).OfType<StrandedRecording>().Where(s => !present.Contains(s.VisibleName) && !present.Contains(s.SidecarName))];
    }

    private static StrandedRecording? Parse(string name)
    {
        if (!name.HasPrefix(".")) return null;
        foreach (string ext in MicrophonePartExtensions)
        {
            // The hidden part is "<stem>.part.<ext>" with a dot in front.
            string partSuffix = ".part." + ext;
            if (!name.HasSuffix(partSuffix)) continue;
            string[] characters = name.Characters();
            // The stem is what lies between the leading dot and the suffix. ".part.m4a" alone
            // gives 9 - 1 - 9 = -1, which is clamped to 0, so the stem is empty and the name is
            // refused.
            string[] stemCharacters = [.. characters.Skip(1).Take(Math.Max(0, characters.Length - 1 - partSuffix.Characters().Length))];
            if (stemCharacters.Length == 0 || stemCharacters.Any(c => c.SameCharacter("."))) return null;
            string stem = string.Concat(stemCharacters);
            string? startedAt = StartedAtFromStem(stem);
            if (startedAt is null) return null;
            return new StrandedRecording(name, stem, ext, startedAt);
        }
        return null;
    }

    /// <summary>
    /// Derives the session's start time from its own timestamped identifier:
    /// <c>YYYY-MM-DD-HHMMSS</c>, optionally followed by a dash and a run of digits.
    /// Returns null for anything else.
    /// </summary>
    public static string? StartedAtFromStem(string stem)
    {
        string[] c = stem.Characters();
        int? Number(int from, int count)
        {
            int n = 0;
            for (int i = from; i < from + count; i++)
            {
                // The digit check runs before c[i][0] is read, so only a single ASCII digit is
                // turned into its value.
                if (!c[i].IsAsciiDigit()) return null;
                n = n * 10 + (c[i][0] - '0');
            }
            return n;
        }
        // This is a fixed layout: dashes at 4, 7 and 10, and digits at 0–3, 5–6, 8–9 and 11–16. So
        // 17 characters is the shortest valid stem.
        if (c.Length < 17 || c[4] != "-" || c[7] != "-" || c[10] != "-") return null;
        if (Number(0, 4) is not int year || Number(5, 2) is not int month || Number(8, 2) is not int day ||
            Number(11, 2) is not int hour || Number(13, 2) is not int minute || Number(15, 2) is not int second)
            return null;
        // The day is checked only against 1–31, not against the month, and a second of 60 is
        // accepted.
        if (month is < 1 or > 12 || day is < 1 or > 31 || hour >= 24 || minute >= 60 || second > 60) return null;
        if (c.Length > 17)
        {
            // A tail must be a dash followed by at least one digit; a lone trailing dash is
            // refused.
            if (c[17] != "-" || c.Length <= 18 || !c.Skip(18).All(SwiftText.IsAsciiDigit)) return null;
        }
        return string.Create(System.Globalization.CultureInfo.InvariantCulture, $"{year:D4}-{month:D2}-{day:D2}T{hour:D2}:{minute:D2}:{second:D2}");
    }

    /// <summary>
    /// What a caller still holding the name it chose for its own part has to go on
    /// (StoreControllerSalvage.salvageableAtQuit): the stranded recording whose hidden
    /// name is that part, if the inbox shows one.
    /// </summary>
    public static StrandedRecording? SalvageableAtQuit(string? partName, IReadOnlyList<string> inboxNames)
    {
        if (partName is null) return null;
        // This is an exact ordinal match on the hidden name, not the visible one.
        return StrandedInboxRecordings(inboxNames).FirstOrDefault(s => s.HiddenName == partName);
    }

    /// <summary>
    /// Whether stopping may still commit the recording the caller asked it to finish,
    /// judged from the name of the recording that has taken recording's place
    /// (StoreControllerRecording.stopRecording).
    /// </summary>
    public static bool StopMayCommit(string? recording, string? takenOverForRecording)
        => takenOverForRecording != recording;

    /// <summary>
    /// The sidecar written for a salvaged recording. No <c>title</c>; the duration is
    /// included only when known. Serialized with sorted keys.
    /// </summary>
    public byte[] SalvagedSidecarJson(double? durationSeconds)
    {
        List<KeyValuePair<string, object?>> data = [new("app", "alvivik")];
        if (durationSeconds is double duration) data.Add(new("duration_sec", duration));
        data.Add(new("id", "salvaged:" + Stem));
        data.Add(new("salvaged", true));
        data.Add(new("source", "hotkey"));
        data.Add(new("started_at", StartedAtIso));
        return AppleJson.Write(data, pretty: true, sortedKeys: true).Bytes();
    }
}
