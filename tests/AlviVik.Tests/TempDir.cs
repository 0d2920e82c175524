namespace AlviVik.Tests;

/// <summary>A folder of its own for one test, removed afterwards.</summary>
public sealed class TempDir : IDisposable
{
    /// <summary>
    /// Each instance makes its own uniquely named folder under the temp path.
    /// </summary>
    public string Path { get; } = Directory.CreateTempSubdirectory("alvivik-test-").FullName;

    public string this[string relative] => System.IO.Path.Combine(Path, relative);

    public void Dispose()
    {
        // An IOException, such as one from a file still open, is ignored, so cleanup never fails a
        // test.
        try { Directory.Delete(Path, recursive: true); } catch (IOException) { }
    }
}
