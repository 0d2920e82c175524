using System.Diagnostics;

namespace AlviVik.App.Recorder;

/// <summary>The machine's clocks: a stopwatch for durations, the wall clock for names.</summary>
public sealed class SystemClock : IClock
{
    /// <summary>
    /// Started when this clock is built, so Elapsed counts from then.
    /// </summary>
    private readonly Stopwatch _watch = Stopwatch.StartNew();

    public TimeSpan Elapsed => _watch.Elapsed;

    public DateTimeOffset Now => DateTimeOffset.Now;

    public IDisposable Every(TimeSpan interval, Action action)
    {
        ArgumentNullException.ThrowIfNull(action);
        // The first run comes one interval after this call. Runs go to the thread pool and can
        // overlap if the action outlasts the interval.
        return new Timer(_ => action(), null, interval, interval);
    }
}

/// <summary>Free space on the volume that holds a path.</summary>
public sealed class DriveSpace : IDiskSpace
{
    public long FreeBytes(string path) => Drive(path).AvailableFreeSpace;

    public string VolumeName(string path) => Drive(path).Name;

    /// <summary>Windows names the path's drive; elsewhere the volume is read at the path itself.</summary>
    private static DriveInfo Drive(string path)
    {
        ArgumentNullException.ThrowIfNull(path);
        // A relative path is resolved against the current directory first.
        return new DriveInfo(Path.GetFullPath(path));
    }
}
