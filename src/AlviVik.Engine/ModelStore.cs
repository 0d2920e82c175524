namespace AlviVik.Engine;

using System.Globalization;
using System.Security.Cryptography;
using AlviVik.Platform;

/// <summary>One model file the engine needs: its key ("asr", "diar", "vad"), name, size and SHA-256.</summary>
public sealed record ModelFile(string Key, string File, long Bytes, string Sha256);

/// <summary>
/// The model files that ship beside the app, as the models folder's MANIFEST.txt
/// lists them: one "&lt;key&gt; &lt;bytes&gt; &lt;sha256&gt; &lt;file&gt;" line a model.
/// </summary>
public static class ModelManifest
{
    public const string FileName = "MANIFEST.txt";

    /// <summary>The models listed in <see cref="AppPaths.Models"/>.</summary>
    public static IReadOnlyList<ModelFile> Load() => Load(AppPaths.Models);

    /// <summary>The models listed in <paramref name="dir"/>; none when it has no list.</summary>
    public static IReadOnlyList<ModelFile> Load(string dir)
    {
        var path = Path.Combine(dir, FileName);
        if (!File.Exists(path)) return [];
        return File.ReadAllLines(path)
            .Where(line => line.Trim().Length > 0)
            .Select(line => line.Split(' ', 4, StringSplitOptions.TrimEntries))
            .Select(f => new ModelFile(f[0], f[3], long.Parse(f[1], CultureInfo.InvariantCulture), f[2]))
            .ToList();
    }
}

/// <summary>
/// Whether a folder holds the model files it should: sizes for the quick check at
/// every start, the SHA-256 only when a load has failed and the blame must be placed.
/// </summary>
public sealed class ModelStore
{
    private readonly string dir;
    private readonly IReadOnlyList<ModelFile> files;

    public ModelStore(string dir, IReadOnlyList<ModelFile>? files = null)
    {
        ArgumentNullException.ThrowIfNull(dir);
        this.dir = dir;
        this.files = files ?? ModelManifest.Load(dir);
    }

    /// <summary>Missing when a file (or the list) is absent, Damaged when one has the wrong size.</summary>
    public Task<ModelStatus> StatusAsync() => Task.Run(() =>
    {
        var sizes = this.files.Select(f => new FileInfo(Path.Combine(this.dir, f.File))).ToList();
        if (sizes.Count == 0 || sizes.Any(f => !f.Exists)) return ModelStatus.Missing;
        return sizes.Zip(this.files).All(p => p.First.Length == p.Second.Bytes) ? ModelStatus.Ready : ModelStatus.Damaged;
    });

    /// <summary>Whether <paramref name="file"/> is in the folder with the SHA-256 it is listed with.</summary>
    public async Task<bool> VerifyAsync(ModelFile file)
    {
        ArgumentNullException.ThrowIfNull(file);
        var path = Path.Combine(this.dir, file.File);
        if (!File.Exists(path)) return false;
        await using var stream = File.OpenRead(path);
        var hash = await SHA256.HashDataAsync(stream).ConfigureAwait(false);
        return string.Equals(Convert.ToHexStringLower(hash), file.Sha256, StringComparison.OrdinalIgnoreCase);
    }
}
