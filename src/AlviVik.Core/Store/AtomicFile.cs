using System.Runtime.InteropServices;
using AlviVik.Core.Text;

namespace AlviVik.Core.Store;

/// <summary>Plain bytes, written to a temporary file and renamed into place as a unit.</summary>
public static class AtomicFile
{
    private static readonly Action<string, string> PortableReplace =
        (source, target) => File.Move(source, target, overwrite: true);
    internal static Action<string, string> Replace { get; set; } = PortableReplace;
    internal static IReadOnlyList<TimeSpan> RetryDelays { get; } =
        [TimeSpan.FromMilliseconds(50), TimeSpan.FromMilliseconds(100),
         TimeSpan.FromMilliseconds(200), TimeSpan.FromMilliseconds(400),
         TimeSpan.FromMilliseconds(800)];
    internal static Action<TimeSpan> Sleep { get; set; } = Thread.Sleep;
    private static readonly Lock PlatformGate = new();
    private static bool platformReplaceSet;
    private const int ErrorSharingViolation = unchecked((int)0x80070020);
    private const int ErrorLockViolation = unchecked((int)0x80070021);
    private const int ErrorAccessDenied = unchecked((int)0x80070005);

    /// <summary>Installs the platform's rename in place of the portable move; it can be set only once.</summary>
    public static void UsePlatformReplace(Action<string, string> replace)
    {
        ArgumentNullException.ThrowIfNull(replace);
        using var scope = PlatformGate.EnterScope();
        // A second call throws even with the same delegate; only ResetForTests clears the flag.
        if (platformReplaceSet) throw new InvalidOperationException("the platform rename is already set");
        platformReplaceSet = true;
        Replace = replace;
    }

    internal static void ResetForTests()
    {
        using var scope = PlatformGate.EnterScope();
        platformReplaceSet = false;
        Replace = PortableReplace;
        Sleep = Thread.Sleep;
    }

    /// <summary>Access denied, or a sharing or lock violation: another process holds the file for now.</summary>
    public static bool IsTransientLock(Exception e) => e is UnauthorizedAccessException or IOException
        { HResult: ErrorAccessDenied or ErrorSharingViolation or ErrorLockViolation };

    public static void Write(string path, byte[] data)
    {
        var directory = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path))!;
        // The temporary sits beside the target so the rename stays on one volume. The leading dot
        // keeps inbox scans from picking it up, and the GUID keeps concurrent writers apart.
        var temporary = System.IO.Path.Combine(directory, $".{System.IO.Path.GetFileName(path)}.tmp-{Guid.NewGuid():N}");
        try
        {
            using (var stream = new FileStream(temporary, FileMode.CreateNew, FileAccess.Write, FileShare.None))
            {
                stream.Write(data);
                // Flushed to disk before the rename, so the target name never points at data still
                // sitting in cache.
                stream.Flush(flushToDisk: true);
            }
            // CreateNew leaves 0666&~umask. Give the temporary the replaced file's mode
            // first; a new file keeps the default, and Windows has no POSIX mode.
            if (!OperatingSystem.IsWindows() && File.Exists(path))
                File.SetUnixFileMode(temporary, File.GetUnixFileMode(path));
            // Attempts 0 to 4 sleep 50, 100, 200, 400 and 800 ms after a transient lock. Attempt 5
            // lets the exception out, so there are at most six tries and 1.55 s of waiting.
            for (var attempt = 0; ; attempt++)
            {
                try { Replace(temporary, path); return; }
                catch (Exception e) when (IsTransientLock(e) && attempt < RetryDelays.Count)
                { Sleep(RetryDelays[attempt]); }
            }
        }
        catch
        {
            // A failed cleanup is swallowed so that the original exception is the one rethrown.
            try { File.Delete(temporary); } catch (IOException) { } catch (UnauthorizedAccessException) { }
            throw;
        }
    }
}
