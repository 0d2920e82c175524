using System.Text.Json;
using AlviVik.Core.Text;

namespace AlviVik.Core.Store;

/// <summary>The shared folder at <c>Store.Root/for-ai</c> and the manifest of the members it owns.</summary>
public sealed class AiFolder(Store store)
{
    public const string DirectoryName = "for-ai";
    public const string ManifestName = ".alvivik.json";
    private const int Format = 1;
    /// <summary>
    /// Guides are accepted only under these exact names, compared ordinally.
    /// </summary>
    private static readonly string[] GuideNames = ["AGENTS.md", "CLAUDE.md"];
    private static readonly string[] Roles = ["note", "transcript", "audio", "video", "guide"];
    /// <summary>
    /// Static, so every AiFolder shares one lock, whatever store it wraps.
    /// </summary>
    private static readonly Lock Gate = new();

    public string Root => System.IO.Path.Combine(store.Root, DirectoryName);
    private string ManifestPath => System.IO.Path.Combine(Root, ManifestName);

    /// <summary>
    /// Empty targets and no directory when the manifest fails the trust checks or lists no such
    /// note.
    /// </summary>
    public (List<string> Files, string? Directory) DeletionTargets(string noteId)
    {
        using var scope = Gate.EnterScope();
        // The document is disposed at scope end; no JsonElement from it may outlive this method.
        using var document = Trusted();
        if (document is null) return ([], null);
        var member = document.RootElement.GetProperty("members").EnumerateArray()
            .FirstOrDefault(m => SwiftText.SameCharacter(m.GetProperty("id").GetString(), noteId));
        if (member.ValueKind == JsonValueKind.Undefined) return ([], null);
        // The manifest's spelling of the id, not the caller's, names the folder.
        var noteFolder = member.GetProperty("id").GetString()!;
        var directory = Locate(Root, noteFolder, IsRealDirectory);
        // With no real directory, the bare path is returned only if something, even a dangling
        // link, is there.
        if (directory is null)
        {
            var bare = System.IO.Path.Combine(Root, noteFolder);
            return ([], AnythingAt(bare) ? bare : null);
        }
        // Files not found, or found under two spellings, are dropped by OfType.
        var files = member.GetProperty("files").EnumerateArray()
            .Select(f => Locate(directory, f.GetProperty("name").GetString()!, IsRegularFile))
            .OfType<string>().ToList();
        return (files, directory);
    }

    /// <summary>
    /// The entry of the requested kind at <paramref name="name"/>, else the single entry whose
    /// name is canonically equal to it. Several such entries, or an unreadable parent, give null.
    /// </summary>
    internal static string? Locate(string parent, string name, Func<string, bool> isKind,
        Func<string, IEnumerable<string>> list)
    {
        // The exact path is tried first; the parent is listed only when that misses.
        var exact = System.IO.Path.Combine(parent, name);
        if (isKind(exact)) return exact;
        string? match = null;
        try
        {
            foreach (var entry in list(parent))
            {
                var file = System.IO.Path.GetFileName(entry);
                // The exact name was already tried above, and entries of the wrong kind never
                // count.
                if (file == name || !SwiftText.SameCharacter(file, name) || !isKind(entry)) continue;
                // Two spellings of the same name are ambiguous; neither is chosen.
                if (match is not null) return null;
                match = entry;
            }
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException) { return null; }
        return match;
    }

    private static string? Locate(string parent, string name, Func<string, bool> isKind) =>
        Locate(parent, name, isKind, System.IO.Directory.EnumerateFileSystemEntries);

    /// <summary>
    /// Path.Exists follows links, so a dangling link is caught by LinkTarget instead.
    /// </summary>
    private static bool AnythingAt(string path) => System.IO.Path.Exists(path) ||
        new FileInfo(path).LinkTarget is not null;

    /// <summary>
    /// Removes the first canonically matching member. Nothing is written when the manifest is
    /// untrusted or lists no such note.
    /// </summary>
    public void Forget(string noteId)
    {
        using var scope = Gate.EnterScope();
        using var document = Trusted();
        if (document is null) return;
        var members = document.RootElement.GetProperty("members").EnumerateArray().ToList();
        var index = members.FindIndex(m => SwiftText.SameCharacter(m.GetProperty("id").GetString(), noteId));
        if (index < 0) return;
        members.RemoveAt(index);
        var root = document.RootElement;
        var forgotten = Object(
            ("about", root.GetProperty("about").GetString()),
            ("format", Int64Value(root.GetProperty("format"))),
            ("guides", root.GetProperty("guides").EnumerateArray().Select(OwnedFile).ToList()),
            ("members", members.Select(Member).ToList()));
        // Rebuilt from the validated fields only, keys sorted ordinally, and ending in a newline.
        AtomicFile.Write(ManifestPath, StrictUtf8.Bytes(AppleJson.Write(forgotten, true, false) + "\n"));
    }

    /// <summary>
    /// Records trusted to authorize filesystem changes: the manifest must decode
    /// and must also pass the checks on the paths it names.
    /// </summary>
    private JsonDocument? Trusted()
    {
        // Neither the folder nor the manifest may be a link.
        if (!IsRealDirectory(Root) || !IsRegularFile(ManifestPath)) return null;
        JsonDocument document;
        try
        {
            // Bound the buffered manifest read explicitly.
            if (new FileInfo(ManifestPath).Length > 16 * 1024 * 1024) return null;
            document = JsonDocument.Parse(File.ReadAllBytes(ManifestPath));
        }
        catch (Exception e) when (e is JsonException or IOException or UnauthorizedAccessException)
        {
            return null;
        }
        // A rejected document is disposed here, since the caller only disposes what it gets back.
        if (Decodes(document.RootElement) && IsTrustworthy(document.RootElement)) return document;
        document.Dispose();
        return null;
    }

    /// <summary>The manifest's structure: every field the rewrite reads has its expected kind.</summary>
    private static bool Decodes(JsonElement root)
    {
        // A string kind is not enough: GetString is tried once here so the rewrite's later reads
        // of the same value do not throw.
        static bool Readable(JsonElement v)
        {
            try
            {
                v.GetString();
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }
        static bool Is(JsonElement o, string key, JsonValueKind kind) =>
            o.TryGetProperty(key, out var v) && v.ValueKind == kind;
        static bool IsString(JsonElement o, string key) =>
            Is(o, key, JsonValueKind.String) && Readable(o.GetProperty(key));
        static bool IsBool(JsonElement o, string key) =>
            o.TryGetProperty(key, out var v) && v.ValueKind is JsonValueKind.True or JsonValueKind.False;
        static bool OptionalIs(JsonElement o, string key, Func<JsonElement, bool> check) =>
            !o.TryGetProperty(key, out var v) || v.ValueKind == JsonValueKind.Null || check(v);
        static bool OptionalString(JsonElement o, string key) =>
            !o.TryGetProperty(key, out var v) || v.ValueKind == JsonValueKind.Null ||
            v.ValueKind == JsonValueKind.String && Readable(v);
        // A number written as a float still passes when whole and in range, for example 1.0e3.
        static bool IsInt64(JsonElement o, string key) =>
            o.TryGetProperty(key, out var v) && v.ValueKind == JsonValueKind.Number &&
            (v.TryGetInt64(out _) || v.TryGetDouble(out var d) && IsWholeAndInInt64Range(d));
        // The inode must fit UInt64; size and modified must fit Int64.
        static bool Stamp(JsonElement s) =>
            s.ValueKind == JsonValueKind.Object && IsInt64(s, "size") && IsInt64(s, "modified") &&
            s.TryGetProperty("inode", out var inode) && inode.ValueKind == JsonValueKind.Number &&
            inode.TryGetUInt64(out _);
        // The role must be one of the five in Roles. Source, sourceStamp and sha256 may be absent
        // or null, and stamp is required.
        static bool File(JsonElement f) =>
            f.ValueKind == JsonValueKind.Object && IsString(f, "name") && IsString(f, "role") &&
            Roles.Contains(f.GetProperty("role").GetString()!, StringComparer.Ordinal) &&
            OptionalString(f, "source") && OptionalIs(f, "sourceStamp", Stamp) &&
            f.TryGetProperty("stamp", out var stamp) && Stamp(stamp) && OptionalString(f, "sha256");
        static bool Watched(JsonElement w) =>
            w.ValueKind == JsonValueKind.Object && IsString(w, "path") && OptionalIs(w, "stamp", Stamp);
        static bool Member(JsonElement m) =>
            m.ValueKind == JsonValueKind.Object && IsString(m, "id") && IsString(m, "sourceUUID") &&
            IsBool(m, "includesMedia") && Is(m, "files", JsonValueKind.Array) &&
            m.GetProperty("files").EnumerateArray().All(File) && Is(m, "watched", JsonValueKind.Array) &&
            m.GetProperty("watched").EnumerateArray().All(Watched) && Is(m, "blocked", JsonValueKind.Array) &&
            m.GetProperty("blocked").EnumerateArray()
                .All(id => id.ValueKind == JsonValueKind.String && Readable(id));

        // Every member, file and guide must pass before anything is trusted.
        return root.ValueKind == JsonValueKind.Object && IsString(root, "about") && IsInt64(root, "format") &&
            Is(root, "members", JsonValueKind.Array) && root.GetProperty("members").EnumerateArray().All(Member) &&
            Is(root, "guides", JsonValueKind.Array) && root.GetProperty("guides").EnumerateArray().All(File);
    }

    /// <summary>BigInt-shaped number (integral, in Int64 range) -> Int64. Anything in
    /// between (a float, forged timestamp, or off-range integral) lacks the evidence
    /// to forget this folder, the same default-deny stance every other check takes.
    /// </summary>
    /// <remarks>
    /// Range is explicit, not a <c>long.MaxValue</c> cast probe: <c>(double)</c> of
    /// that max rounds to 2^63, which overflows Int64, and .NET clamps the cast to
    /// <c>long.MaxValue</c> rather than throwing, so the probe falsely accepts it.
    /// <c>-2^63</c> is exactly representable, so its bound is inclusive; 2^63 is not.
    /// </remarks>
    private static bool IsWholeAndInInt64Range(double d) =>
        !double.IsNaN(d) && !double.IsInfinity(d) && d == Math.Floor(d) &&
        d > -9_223_372_036_854_775_808.0 && d < 9_223_372_036_854_775_808.0;

    /// <summary>A number's Int64: the fast path off TryGetInt64, else the double cast.
    /// Decodes already classified every reachable value as integral.</summary>
    private static long Int64Value(JsonElement v) =>
        v.TryGetInt64(out var i) ? i : (long)v.GetDouble();

    /// <summary>The decode proves structure; this proves what the writer can
    /// produce: plain, distinct member and file names, and only known guides.
    /// A merely-parseable record is not enough to authorize moving a real
    /// directory out of place. Names compare by canonical equivalence.</summary>
    private static bool IsTrustworthy(JsonElement root)
    {
        // Only format 1 is accepted.
        if (Int64Value(root.GetProperty("format")) != Format) return false;
        var members = new HashSet<string>(CanonicalEquivalence.Comparer);
        foreach (var member in root.GetProperty("members").EnumerateArray())
        {
            var id = member.GetProperty("id").GetString()!;
            // Ids are kept distinct after lowercasing under canonical equivalence, so "Note" and
            // "note" collide.
            if (!IsPlainComponent(id) || !members.Add(SwiftText.Lowercased(id))) return false;
            var names = new HashSet<string>(CanonicalEquivalence.Comparer);
            foreach (var file in member.GetProperty("files").EnumerateArray())
            {
                var name = file.GetProperty("name").GetString()!;
                // The guide role is not allowed inside a member, and file names must be distinct
                // in the same way ids are.
                if (!IsPlainComponent(name) ||
                    file.GetProperty("role").GetString() == "guide" || !names.Add(SwiftText.Lowercased(name)))
                    return false;
            }
            // Blocked entries must be plain components too.
            if (!member.GetProperty("blocked").EnumerateArray().All(b => IsPlainComponent(b.GetString()!))) return false;
        }
        var guides = new HashSet<string>(StringComparer.Ordinal);
        foreach (var guide in root.GetProperty("guides").EnumerateArray())
        {
            var name = guide.GetProperty("name").GetString()!;
            // Guides need an exact known name, the guide role, and no repeat.
            if (!GuideNames.Contains(name) || guide.GetProperty("role").GetString() != "guide" ||
                !guides.Add(name)) return false;
        }
        return true;
    }

    /// <summary>A single path component: not empty, not a dot segment or hidden name,
    /// without separators, NUL or colons, and at most 255 UTF-8 bytes. Without this a
    /// record could carry <c>..</c>, an absolute path, or a nested path, and a forget
    /// would then join that name under Store.Root.</summary>
    internal static bool IsPlainComponent(string name) => name.Length > 0 && name != "." && name != ".." &&
        !SwiftText.HasPrefix(name, ".") && !name.Contains('/') && !name.Contains('\0') && !name.Contains('\\') &&
        !name.Contains(':') && StrictUtf8.Encoding.GetByteCount(name) <= 255;

    /// <summary>
    /// Null values are dropped and keys sorted ordinally, so the output does not depend on the
    /// source order. A zero number is not null and is kept.
    /// </summary>
    private static List<KeyValuePair<string, object?>> Object(params (string Key, object? Value)[] pairs) =>
        pairs.Where(p => p.Value is not null).OrderBy(p => p.Key, StringComparer.Ordinal)
            .Select(p => new KeyValuePair<string, object?>(p.Key, p.Value)).ToList();

    /// <summary>Rewrite of a stamp in a record <c>Trusted</c> already validated; an absent
    /// or non-object stamp gives null, which <see cref="Object"/> leaves out.</summary>
    private static object? Stamp(JsonElement o, string key)
    {
        // An absent or null optional stamp gives null, and Object then drops the key.
        if (!o.TryGetProperty(key, out var s) || s.ValueKind != JsonValueKind.Object) return null;
        return Object(
            ("size", Int64Value(s.GetProperty("size"))),
            ("modified", Int64Value(s.GetProperty("modified"))),
            ("inode", s.GetProperty("inode").GetUInt64()));
    }

    /// <summary>
    /// A null or absent value gives null and leaves the key out of the rewrite.
    /// </summary>
    private static string? OptionalString(JsonElement o, string key) =>
        o.TryGetProperty(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

    private static object? OwnedFile(JsonElement f) => Object(
        ("name", f.GetProperty("name").GetString()),
        ("role", f.GetProperty("role").GetString()),
        ("source", OptionalString(f, "source")),
        ("sourceStamp", Stamp(f, "sourceStamp")),
        ("stamp", Stamp(f, "stamp")),
        ("sha256", OptionalString(f, "sha256")));

    private static object? Member(JsonElement m) => Object(
        ("id", m.GetProperty("id").GetString()),
        ("sourceUUID", m.GetProperty("sourceUUID").GetString()),
        ("includesMedia", m.GetProperty("includesMedia").GetBoolean()),
        ("files", m.GetProperty("files").EnumerateArray().Select(OwnedFile).ToList()),
        ("watched", m.GetProperty("watched").EnumerateArray().Select(w => Object(
            ("path", w.GetProperty("path").GetString()),
            ("stamp", Stamp(w, "stamp")))).ToList()),
        ("blocked", m.GetProperty("blocked").EnumerateArray()
            .Select(b => b.GetString()).ToList()));

    /// <summary>Kind probes that never follow a link: a planted link must not
    /// stand in for a real directory or file.</summary>
    internal static bool IsRealDirectory(string path)
    {
        // LinkTarget is non-null for a symbolic link, which is rejected even when its target is a
        // directory.
        var info = new DirectoryInfo(path);
        return info.Exists && info.LinkTarget is null;
    }

    internal static bool IsRegularFile(string path)
    {
        var info = new FileInfo(path);
        return info.Exists && info.LinkTarget is null && !info.Attributes.HasFlag(FileAttributes.Directory);
    }

    private static class CanonicalEquivalence
    {
        public static readonly IEqualityComparer<string> Comparer = new EquivalenceComparer();

        private sealed class EquivalenceComparer : IEqualityComparer<string>
        {
            /// <summary>
            /// Null equals nothing, not even another null.
            /// </summary>
            public bool Equals(string? x, string? y) =>
                x is not null && y is not null && SwiftText.SameCharacter(x, y);

            /// <summary>
            /// Hashing the FormD form gives canonically equal strings one hash: a precomposed "é"
            /// and "e" plus a combining accent land in one bucket, as SameCharacter requires.
            /// </summary>
            public int GetHashCode(string obj) =>
                obj.Normalize(System.Text.NormalizationForm.FormD).GetHashCode(StringComparison.Ordinal);
        }
    }
}
