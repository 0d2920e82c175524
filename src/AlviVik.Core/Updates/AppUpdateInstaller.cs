namespace AlviVik.Core.Updates;

/// <summary>
/// The all-files update: every staged file replaces its installed counterpart, and a file the user
/// deleted is put back.
///
/// If any file cannot be replaced, the files already replaced are rolled back and the error is
/// rethrown — a half-updated install is exactly what the whole design exists to prevent.
/// </summary>
public static class AppUpdateInstaller
{
    public const string OldSuffix = ".old";

    /// <summary>
    /// Copies every staged file into <paramref name="appDir"/> using the <c>.old</c> dance: the
    /// installed file is moved aside and its replacement moved in. Crash-safe by construction — until
    /// the move completes the old file is intact, and a <c>.old</c> left behind is swept by
    /// <see cref="CleanUp"/> on the next launch rather than treated as a state of its own.
    /// </summary>
    public static void Apply(string appDir, string stagedDir, IReadOnlyList<AppUpdateFile> files)
    {
        ArgumentNullException.ThrowIfNull(files);
        var done = new List<(string Target, bool HadOld)>();
        try
        {
            foreach (var f in files)
            {
                // Feed paths use '/'; they are converted to the platform separator for both sides.
                var target = Path.Combine(appDir, f.Path.Replace('/', Path.DirectorySeparatorChar));
                var source = Path.Combine(stagedDir, f.Path.Replace('/', Path.DirectorySeparatorChar));
                if (!File.Exists(source))
                    throw new IOException("the staged " + f.Path + " is missing");
                // Creates folders for files new to this build.
                Directory.CreateDirectory(Path.GetDirectoryName(target)!);

                var old = target + OldSuffix;
                // a stale .old from an earlier half-done pass would make the move below fail
                if (File.Exists(old)) File.Delete(old);
                var had = File.Exists(target);
                if (had) File.Move(target, old);
                // Recorded before the staged file moves in, so a failed move below still gets its
                // .old restored by the rollback.
                done.Add((target, had));
                // The staged copy is moved, not copied, so a second Apply over the same staged
                // directory finds it missing.
                File.Move(source, target);
            }
        }
        catch
        {
            // put the previous build back rather than leave a mix of versions
            foreach (var (target, hadOld) in ((IEnumerable<(string, bool)>)done).Reverse())
            {
                // Each restore is tried on its own so one locked file does not stop the rest from
                // being put back.
                try
                {
                    if (File.Exists(target)) File.Delete(target);
                    // File.Move does not overwrite, hence the delete above; a target with no .old
                    // was new and is just removed.
                    if (hadOld) File.Move(target + OldSuffix, target);
                }
                catch (Exception e) when (e is IOException or UnauthorizedAccessException)
                {
                }
            }
            // Rethrows the original exception with its stack once the rollback is done.
            throw;
        }
    }

    /// <summary>
    /// Removes the <c>.old</c> files the dance leaves behind. Safe at any time (only those whose real
    /// file is present are removed, so an interrupted update is never swept mid-flight), and called at
    /// launch — when the old file is no longer in use and can actually be deleted.
    /// </summary>
    public static int CleanUp(string appDir)
    {
        var removed = 0;
        if (!Directory.Exists(appDir)) return 0;
        // Searches subdirectories too, since staged files can sit in nested folders.
        foreach (var old in Directory.EnumerateFiles(appDir, "*" + OldSuffix, SearchOption.AllDirectories))
        {
            // "lib/a.dll.old" becomes "lib/a.dll".
            var real = old[..^OldSuffix.Length];
            if (!File.Exists(real)) continue;    // an install in progress, not leftovers
            try
            {
                File.Delete(old);
                removed++;
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
                // still locked: the next launch tries again
            }
        }
        return removed;
    }

    /// <summary>Whether a directory accepts writes — the update is refused up front when it does not
    /// (an install under Program Files), rather than half-applying and rolling back.</summary>
    public static bool CanWrite(string appDir)
    {
        try
        {
            // A fresh name per call, so a probe left by an earlier crash cannot collide.
            var probe = Path.Combine(appDir, ".update-probe-" + Guid.NewGuid().ToString("N"));
            File.Create(probe).Dispose();
            File.Delete(probe);
            return true;
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            return false;
        }
    }
}
