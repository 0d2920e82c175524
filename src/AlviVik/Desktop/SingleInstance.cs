using System.IO.Pipes;
using System.Threading;

namespace AlviVik.App.Desktop;

/// <summary>
/// Whether another copy of the app is already running — one named mutex — plus the way
/// to hand it the click: an auto-reset event the running copy watches, set by every launch that
/// finds it, so a second launch opens the running copy's notch instead of standing up a second,
/// mutually unaware app.
/// </summary>
internal sealed class SingleInstance : IDisposable
{
    // Session-scoped ("Local\"): nothing here needs to outlive a login session.
    private const string MutexName = @"Local\AlviVik.App";
    private const string OpenEventName = @"Local\AlviVik.App.Open";

    private readonly Mutex _mutex;
    private readonly EventWaitHandle _open;
    private RegisteredWaitHandle? _listening;

    private SingleInstance(Mutex mutex, EventWaitHandle open) { _mutex = mutex; _open = open; }

    /// <summary>
    /// Waits up to <paramref name="wait"/> for the mutex, so a relaunch can wait out a copy that
    /// is still shutting down. A timeout means a genuine second copy (null). A mutex whose owner
    /// exited without releasing it reads as ours.
    /// </summary>
    public static SingleInstance? Claim(TimeSpan wait, Action<string> log)
    {
        // Not created owned: ownership comes only from the wait below, so a first launch and a
        // relaunch behind a closing copy take the same path.
        var mutex = new Mutex(false, MutexName);
        bool mine;
        try { mine = mutex.WaitOne(wait); }
        // An owner that exited without releasing: the mutex is now ours.
        catch (AbandonedMutexException)
        {
            mine = true;
        }
        // Created either way: the winner watches it, the loser sets it. Named events are Windows'
        // own: elsewhere the event is the winner's alone, set by a connection to its named pipe.
        var open = OperatingSystem.IsWindows() ? new EventWaitHandle(false, EventResetMode.AutoReset, OpenEventName) : new EventWaitHandle(false, EventResetMode.AutoReset);
        if (mine)
        {
            // Off Windows the pipe loop never exits and its task is discarded, so the event is set
            // from whichever thread accepts a connection.
            if (!OperatingSystem.IsWindows()) _ = SetOnConnectAsync(open);
            return new SingleInstance(mutex, open);
        }

        log("AlviVik is already running: asked it to open its notch");
        // On Windows, setting the named event wakes the running copy's Listen callback. Elsewhere,
        // just connecting to its pipe does that, and the connect waits up to 5 s for the server.
        if (OperatingSystem.IsWindows()) open.Set();
        else { using var pipe = new NamedPipeClientStream(OpenEventName); pipe.Connect(TimeSpan.FromSeconds(5)); }
        // This launch's event handle is of no further use here. On Windows the running copy still
        // holds the named event open.
        open.Dispose();
        // The mutex isn't ours; release the handle rather than leave it to a finalizer.
        mutex.Dispose();
        return null;
    }

    /// <summary>
    /// Runs <paramref name="onOpen"/> whenever another launch sets the event. Call at most once,
    /// after the running copy is far enough along to show anything.
    /// </summary>
    public void Listen(Action onOpen)
    {
        ArgumentNullException.ThrowIfNull(onOpen);
        // A repeated call replaces the earlier registration instead of running onOpen twice.
        _listening?.Unregister(null);
        // With timeout -1 and executeOnlyOnce false, the wait never expires and re-arms after each
        // signal. With auto-reset, Sets that land before the callback runs count once.
        _listening = ThreadPool.RegisterWaitForSingleObject(_open, (_, _) => onOpen(), null, -1, false);
    }

    /// <summary>Off Windows, the named event's stand-in: every connection to the pipe sets the event.</summary>
    private static async Task SetOnConnectAsync(EventWaitHandle open)
    {
        while (true)
        {
            // Each pass makes a fresh server instance. Disposing it at the end of the pass drops
            // the client, so the next launch can connect.
            await using var pipe = new NamedPipeServerStream(OpenEventName);
            await pipe.WaitForConnectionAsync().ConfigureAwait(false);
            open.Set();
        }
    }

    public void Dispose()
    {
        _listening?.Unregister(null);
        _open.Dispose();
        // A mutex is released only by the thread that acquired it, so Dispose belongs on the
        // thread that called Claim.
        _mutex.ReleaseMutex();
        _mutex.Dispose();
    }
}
