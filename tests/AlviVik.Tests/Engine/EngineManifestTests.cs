/*
 * Gives EngineManifest.Verify a folder holding lib.so and one manifest variant per case, and
 * expects either the named problem or the library name with no problem.
 */
using AlviVik.EngineHost;

namespace AlviVik.Tests.Engine;

public class EngineManifestTests
{
    /// <summary>SHA-256 of "x", the content of lib.so below.</summary>
    private const string Hash = "2d711642b726b04401627ca9fbac32f5c8530fb1903cc4db02258717921a4881";

    /// <summary>
    /// The cases are a missing manifest, a first line that is not library:, a hash of the wrong
    /// form, a name that leaves the folder, an absent listed file, a hash that differs from Hash
    /// only in its first character, and an unlisted library; the last case shows that blank lines
    /// are ignored.
    /// </summary>
    [Theory]
    [InlineData(null, "MANIFEST.txt is missing")]
    [InlineData(Hash + " lib.so", "does not start with \"library:\"")]
    [InlineData("library: lib.so\n" + "abc lib.so", "bad MANIFEST line")]
    [InlineData("library: lib.so\n" + Hash + " ../lib.so", "bad MANIFEST file name")]
    [InlineData("library: lib.so\n" + Hash + " other.so", "other.so is missing")]
    [InlineData("library: lib.so\n" + "1d711642b726b04401627ca9fbac32f5c8530fb1903cc4db02258717921a4881 lib.so", "lib.so has SHA-256 " + Hash)]
    [InlineData("library: other.so\n" + Hash + " lib.so", "the library \"other.so\" is not listed")]
    [InlineData("\nlibrary: lib.so\n\n" + Hash + " lib.so\n", null)]
    public void Every_listed_file_must_hash_to_its_entry_and_the_library_be_listed(string? manifest, string? problem)
    {
        using var dir = new TempDir();
        File.WriteAllText(dir["lib.so"], "x");
        if (manifest is not null)
            File.WriteAllText(dir["MANIFEST.txt"], manifest);

        var result = EngineManifest.Verify(dir.Path);

        if (problem is null)
            Assert.Equal(new EngineManifest.Result("lib.so", null), result);
        else
            Assert.Contains(problem, result.Problem);
    }
}
