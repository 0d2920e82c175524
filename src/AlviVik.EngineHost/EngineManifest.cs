using System.Security.Cryptography;

namespace AlviVik.EngineHost;

// MANIFEST.txt in the engine folder: a "library:" line naming the native library,
// then one "<sha256> <file name>" line per file. Every listed file must hash to its
// entry, and the library must be one of them.
static class EngineManifest
{
    public const string FileName = "MANIFEST.txt";
    const string LibraryPrefix = "library:";

    public sealed record Result(string? Library, string? Problem)
    {
        public bool Ok => Problem is null;
    }

    public static Result Verify(string engineDir)
    {
        var manifest = Path.Combine(engineDir, FileName);
        if (!File.Exists(manifest)) return Fail(manifest + " is missing");
        string[] lines;
        try { lines = File.ReadAllLines(manifest); }
        catch (IOException e) { return Fail(manifest + " is unreadable: " + e.Message); }

        // Blank lines are skipped before the prefix test, so leading blanks are fine.
        var nonEmpty = lines.Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
        // The first non-blank line must carry the prefix.
        if (nonEmpty.Count == 0 || !nonEmpty[0].StartsWith(LibraryPrefix, StringComparison.Ordinal))
            return Fail("MANIFEST.txt does not start with \"library:\"");

        var library = nonEmpty[0][LibraryPrefix.Length..].Trim();
        var listed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var entry in nonEmpty.Skip(1))
        {
            var at = entry.IndexOf(' ', StringComparison.Ordinal);
            // A SHA-256 digest is 64 hex characters, so the first space must sit at index 64; a
            // line with no space gives -1 and fails too.
            if (at != 64) return Fail("bad MANIFEST line \"" + entry + "\"");
            // Lowercased to match ToHexStringLower.
            var expected = entry[..at].ToLowerInvariant();
            var name = entry[(at + 1)..].Trim();
            // Only bare file names are accepted, so no entry can point outside engineDir.
            if (name.Length == 0 || name != Path.GetFileName(name) || name is "." or "..")
                return Fail("bad MANIFEST file name \"" + name + "\"");
            var path = Path.Combine(engineDir, name);
            if (!File.Exists(path)) return Fail(name + " is missing");
            string actual;
            try
            {
                using var stream = File.OpenRead(path);
                actual = Convert.ToHexStringLower(SHA256.HashData(stream));
            }
            catch (IOException e) { return Fail(name + " is unreadable: " + e.Message); }
            if (actual != expected)
                return Fail($"{name} has SHA-256 {actual}, expected {expected}");
            listed.Add(name);
        }

        // Checked only after every listed file has hashed correctly; a library missing from the
        // list fails even then.
        if (library.Length == 0 || !listed.Contains(library))
            return Fail("the library \"" + library + "\" is not listed");
        return new Result(library, null);
    }

    static Result Fail(string problem) => new(null, problem);
}
