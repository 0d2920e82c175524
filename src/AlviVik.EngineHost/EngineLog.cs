/*
 * Write serializes callers on a lock, opens the stream lazily and rolls it when full; an I/O or
 * access error drops the stream instead of throwing, so the next Write reopens it, as does a Write
 * after Dispose.
 */
using System.Globalization;
using System.Text;

namespace AlviVik.EngineHost;

// The helper's process log: one UTC-stamped line per message, rolled to numbered
// files once the next line would pass MaxBytes, keeping at most Keep old files.
sealed class EngineLog : IDisposable
{
    public const long DefaultMaxBytes = 10 * 1024 * 1024;
    public const int DefaultKeep = 5;

    readonly string path;
    readonly Lock gate = new();
    FileStream? file;

    public EngineLog(string path, long maxBytes = DefaultMaxBytes, int keep = DefaultKeep)
    {
        this.path = Path.GetFullPath(path);
        MaxBytes = maxBytes;
        Keep = keep;
        var dir = Path.GetDirectoryName(this.path);
        if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
    }

    public long MaxBytes { get; }
    public int Keep { get; }

    /// <summary>
    /// Puts the number before the extension, so host.log with 2 gives host.2.log.
    /// </summary>
    public static string Rolled(string path, int n)
    {
        var dir = Path.GetDirectoryName(path);
        return Path.Combine(dir ?? "", string.Create(CultureInfo.InvariantCulture,
            $"{Path.GetFileNameWithoutExtension(path)}.{n}{Path.GetExtension(path)}"));
    }

    public void Write(string message)
    {
        var bytes = Encoding.UTF8.GetBytes(string.Create(CultureInfo.InvariantCulture,
            $"{DateTime.UtcNow:yyyy-MM-ddTHH:mm:ss.fffZ} {message}\n"));
        using var scope = gate.EnterScope();
        try
        {
            file ??= Open();
            // The Length > 0 test stops a line longer than MaxBytes from rolling an empty file;
            // with MaxBytes 100, a 90-byte file plus a 20-byte line rolls first.
            if (file.Length > 0 && file.Length + bytes.Length > MaxBytes)
            {
                file.Dispose();
                Roll();
                file = Open();
            }
            file.Write(bytes);
            file.Flush();
        }
        catch (IOException) { file?.Dispose(); file = null; }
        catch (UnauthorizedAccessException) { file?.Dispose(); file = null; }
    }

    public void Dispose()
    {
        using var scope = gate.EnterScope();
        file?.Dispose();
        file = null;
    }

    /// <summary>
    /// The sharing flags let other processes read, rename or delete the log while it is open.
    /// </summary>
    FileStream Open() => new(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete);

    void Roll()
    {
        // With Keep 5 this deletes .5, shifts .4 to .5 and so on down to .1 to .2, then moves the
        // live log to .1.
        File.Delete(Rolled(path, Keep));
        for (var i = Keep - 1; i >= 1; i--)
        {
            var src = Rolled(path, i);
            if (File.Exists(src)) File.Move(src, Rolled(path, i + 1), overwrite: true);
        }
        File.Move(path, Rolled(path, 1), overwrite: true);
    }
}
