using System.Diagnostics;
using System.Globalization;
using System.Security.Cryptography;
using AlviVik.Core.Updates;
using AlviVik.Ui.Services;

namespace AlviVik.App.Desktop;

/// <summary>
/// Gets a new release onto the disk and into place.
///
/// It checks on a timer, downloads what differs into a staging folder
/// inside the app folder - never over the running files themselves,
/// because Windows will not let a program change its own executable -
/// and only installs at a moment the user chose: right now, or the next
/// time they quit.
/// </summary>
internal sealed class AppUpdater : IUpdater, IDisposable
{
    /// <summary>
    /// The relaunch passes the old process's id here. Starting before
    /// it has exited means two instances briefly own the same files -
    /// and the one still holding them at install time is ours, so the
    /// copy would retry for its whole grace period and then fail.
    /// </summary>
    public const string AfterUpdateFlag = "--after-update";

    /// <summary>
    /// The timer calls CheckAsync(false) at these times, so with updates set to manual it does
    /// nothing.
    /// </summary>
    public static readonly TimeSpan FirstCheck = TimeSpan.FromMinutes(1);
    public static readonly TimeSpan Interval = TimeSpan.FromHours(6);

    private readonly string _appDir;
    private readonly string _currentVersion;
    private readonly Func<string> _updatesUntil;
    private readonly Func<bool> _automatic;
    private readonly Action<string> _log;
    private readonly HttpClient _http;
    private readonly Timer _timer;
    private AppUpdateFeed? _offered;
    private List<AppUpdateFile>? _staged;
    /// <summary>
    /// Lets only one check or download run at a time. WaitAsync(0) makes a second caller return at
    /// once instead of queueing.
    /// </summary>
    private readonly SemaphoreSlim _busy = new(1, 1);
    /// <summary>
    /// Guards _state and _staged, which timer and download threads write while the UI reads them.
    /// </summary>
    private readonly Lock _gate = new();
    private UpdateState _state = new UpdateState.Idle();
    public event Action? Changed;

    public UpdateState State
    {
        get { using var gate = _gate.EnterScope(); return _state; }
    }

    private string StageRoot => Path.Combine(_appDir, ".update");

    public AppUpdater(string appDir, string currentVersion,
        Func<string> updatesUntil, Func<bool> automatic, Action<string> log)
    {
        _automatic = automatic;
        _appDir = appDir;
        _currentVersion = currentVersion;
        _updatesUntil = updatesUntil;
        _log = log;
        // A long timeout, because the same client streams whole release files and not just the
        // feed.
        _http = new HttpClient { Timeout = TimeSpan.FromMinutes(30) };
        _http.DefaultRequestHeaders.UserAgent.Add(
            new System.Net.Http.Headers.ProductInfoHeaderValue("AlviVik", null));
        // What the last update replaced. Best effort: a file still held
        // open by a copy that writes it at exit will be swept up by the
        // new one next launch.
        var cleaned = AppUpdateInstaller.CleanUp(appDir);
        if (cleaned > 0) log($"update: removed {cleaned} file(s) the last update replaced");
        try
        {
            // A leftover stage from a download interrupted last time is
            // worth nothing: the feed inside may be different by then.
            if (Directory.Exists(StageRoot)) Directory.Delete(StageRoot, recursive: true);
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        { log("update: could not clear the old staging folder: " + e.Message); }
        // The returned task is discarded. A tick that arrives while a check is still running is
        // skipped by _busy.
        _timer = new Timer(_ => _ = CheckAsync(false), null, FirstCheck, Interval);
    }

    /// <summary>
    /// Returns only after the process it was given has actually gone.
    /// Copying while it still holds the files fails, and retrying for
    /// seconds is hopeless once the exit drags past them.
    /// </summary>
    public static void WaitForPrevious(string[] args)
    {
        var flag = Array.IndexOf(args, AfterUpdateFlag);
        // No flag, no value after it, or a value that isn't a number: there is nothing to wait
        // for.
        if (flag < 0 || flag + 1 >= args.Length ||
            !int.TryParse(args[flag + 1], out var pid)) return;
        try
        {
            // GetProcessById throws ArgumentException when no process has that id, which counts as
            // already exited.
            using var old = Process.GetProcessById(pid);
            // Gives up after 15 seconds. A process still alive by then is not waited on any
            // further.
            old.WaitForExit(TimeSpan.FromSeconds(15));
        }
        catch (ArgumentException) { }   // already gone
    }

    /// <summary>
    /// Checks for a release. A manual check always asks, even with
    /// updates set to manual; the timer asks only if they chose it.
    /// </summary>
    public async Task CheckAsync(bool userAsked)
    {
        if (!userAsked && !_automatic()) return;
        // A check or download already running makes this call return at once instead of waiting.
        if (!await _busy.WaitAsync(0).ConfigureAwait(false)) return;   // one at a time
        try
        {
            var feed = await FetchFeedAsync().ConfigureAwait(false);
            if (feed is null) return;
            // Kept so DownloadAsync() can fetch this release later without asking the server
            // again.
            _offered = feed;
            // Settings > Apps tells other software what's installed.
            NoteVersionInApps(_currentVersion);
            // A null result means nothing applies to this version, updates-until value, install
            // and architecture, so the user is told they are up to date.
            if (UpdateOffer.Pick(
                    feed,
                    _currentVersion,
                    _updatesUntil(),
                    UpdateOffer.CurrentFor(_appDir),
                    UpdateOffer.Architecture) is { } offer)
                await DownloadAsync(offer).ConfigureAwait(false);
            else
                Set(new UpdateState.UpToDate());
        }
        catch (Exception e) when (e is HttpRequestException or IOException
                                   or TaskCanceledException or UnauthorizedAccessException)
        {
            _log("update: check failed: " + e.Message);
            // A timer check fails quietly: only the log records it, and the state stays as it was.
            if (userAsked) Set(new UpdateState.Failed("Couldn't reach the update server."));
        }
        catch (Exception e)
        {
            // Unexpected failures log the whole exception, not just its message.
            _log("update: " + e);
            if (userAsked) Set(new UpdateState.Failed("The update failed. It will try again later."));
        }
        finally { _busy.Release(); }
    }

    private async Task<AppUpdateFeed?> FetchFeedAsync()
    {
        using var request = new HttpRequestMessage(HttpMethod.Get,
            AppUpdateFeed.FeedUrl);
        // A cached answer here is how two machines can install different
        // builds of the same version.
        request.Headers.CacheControl = new() { NoCache = true };
        using var response = await _http.SendAsync(request).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            _log($"update: feed answered {(int)response.StatusCode}");
            return null;
        }
        var bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
        var feed = AppUpdateFeed.Parse(bytes);
        if (feed is null) _log("update: the feed did not parse");
        return feed;
    }

    /// <summary>
    /// Fetches what the offered release needs, verifies each file
    /// against the feed, and only then offers to install. Verification
    /// happens here, while the running app is still untouched: the
    /// failure a user sees is a notice, not a half-broken install.
    /// </summary>
    public async Task DownloadAsync()
    {
        var feed = _offered;
        if (feed is null) return;
        // Shares _busy with CheckAsync, so a click during a check does nothing.
        if (!await _busy.WaitAsync(0).ConfigureAwait(false)) return;
        try { await DownloadAsync(feed).ConfigureAwait(false); }
        catch (Exception e) when (e is HttpRequestException or IOException
                                   or TaskCanceledException or UnauthorizedAccessException)
        {
            _log("update: download failed: " + e.Message);
            Set(new UpdateState.Failed("The download failed. It will try again later."));
        }
        finally { _busy.Release(); }
    }

    private async Task DownloadAsync(AppUpdateFeed feed)
    {
        // Checked before any bytes are fetched. If the user can't write the app folder, the update
        // can only be reported, not installed.
        if (!AppUpdateInstaller.CanWrite(_appDir))
        {
            Set(new UpdateState.CannotInstall(feed.Version));
            return;
        }
        // Only files whose size or hash differ are fetched. A release that changes nothing still
        // ends Ready, with an empty list to install.
        var needed = feed.Files.Where(f => !SameAsInstalled(f)).ToList();
        var stage = Path.Combine(StageRoot, feed.Version);
        Directory.CreateDirectory(stage);

        // At least 1, so progress never divides by zero when nothing is needed. For example, files
        // of 10, 20 and 70 MB give 100 MB, and 40 MB done reports 0.4.
        long total = Math.Max(1, needed.Sum(f => f.Bytes));
        long done = 0;
        Set(new UpdateState.Downloading(feed.Version, 0));
        foreach (var file in needed)
        {
            // Feed paths use '/', and are converted for the local file system.
            var target = Path.Combine(stage, file.Path.Replace('/', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(target)!);
            // Never leave a torn file where a complete one is expected:
            // it is written under another name and moved in when done.
            var part = target + ".part";
            using (var response = await _http.GetAsync(file.Url,
                HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                await using var source = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
                await using var sink = File.Create(part);
                var buffer = new byte[1 << 20];
                var last = DateTime.UtcNow;
                int read;
                while ((read = await source.ReadAsync(buffer).ConfigureAwait(false)) > 0)
                {
                    await sink.WriteAsync(buffer.AsMemory(0, read)).ConfigureAwait(false);
                    done += read;
                    // Aborts as soon as the file outgrows its declared size, instead of reading it
                    // to the end.
                    if (sink.Length > file.Bytes)
                        throw new IOException(file.Path + " is larger than the feed says");
                    // Throttled: the panel repaints per event, and this
                    // loop moves a megabyte at a time.
                    if (DateTime.UtcNow - last > TimeSpan.FromMilliseconds(250))
                    {
                        last = DateTime.UtcNow;
                        Set(new UpdateState.Downloading(
                            feed.Version, done / (double)total));
                    }
                }
            }
            // overwrite: a file left by an earlier attempt at the same version in this run is
            // replaced.
            File.Move(part, target, overwrite: true);
            // A file that fails is deleted and the whole download stops. _staged stays unset, so
            // nothing from this attempt can be installed.
            if (!AppUpdateVerifier.Verify(target, file, "BzRhtpHU78SkkMOa09A+fwhIboe34wQHE1Bh/8kFe5M="))
            {
                File.Delete(target);
                _log($"update: {file.Path} from {feed.Version} failed verification; discarded");
                Set(new UpdateState.Failed("The download didn't match what we published, so it was discarded. It will try again later."));
                return;
            }
        }
        // Set only once every needed file has passed. Install refuses to run while it is null.
        using (_gate.EnterScope()) _staged = needed;
        _log($"update: {feed.Version} downloaded and verified ({needed.Count} file(s))");
        Set(new UpdateState.Ready(feed.Version, feed.Notes));
    }

    /// <summary>
    /// Whether a file in the app folder is already what we would
    /// install, so it need not be downloaded again.
    /// </summary>
    private bool SameAsInstalled(AppUpdateFile file)
    {
        var path = Path.Combine(_appDir, file.Path.Replace('/', Path.DirectorySeparatorChar));
        var info = new FileInfo(path);
        // Size is compared first, so most changed files are caught without hashing. The hash must
        // then match the feed's as lowercase hex, by exact string equality.
        if (!info.Exists || info.Length != file.Bytes) return false;
        using var stream = File.OpenRead(path);
        return Convert.ToHexStringLower(SHA256.HashData(stream)) == file.Sha256;
    }

    /// <summary>Moves the staged files in. True only if everything landed.</summary>
    private bool Install()
    {
        List<AppUpdateFile>? staged;
        string? version;
        using (_gate.EnterScope())
        {
            staged = _staged;
            // The version comes from the Ready state. If the state has moved on, nothing is
            // installed even with files staged.
            version = (_state as UpdateState.Ready)?.Version;
        }
        if (staged is null || version is null) return false;
        try
        {
            // The stage folder is named after the version, matching the one DownloadAsync wrote.
            AppUpdateInstaller.Apply(_appDir, Path.Combine(StageRoot, version), staged);
            _log($"update: installed {version}");
            NoteVersionInApps(version);
            // With _staged cleared and the state Idle, a second call (install on quit after a
            // restart, say) does nothing.
            using (_gate.EnterScope()) _staged = null;
            Set(new UpdateState.Idle());
            return true;
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            _log("update: install failed, the running version is unchanged: " + e.Message);
            // Cleared on failure too, so this run never retries an install from the same stage.
            using (_gate.EnterScope()) _staged = null;
            // The download is gone and Ready went with it: show the
            // user what actually happened instead of finishing silently.
            Set(new UpdateState.Failed("The update couldn't be installed, so nothing changed. It will try again later."));
            return false;
        }
    }

    /// <summary>
    /// Puts the version in Settings &gt; Apps under Installed apps, in
    /// the per-user Uninstall entry.
    ///
    /// Only if the install is the one that key was written for: another
    /// install's key is left alone.
    /// </summary>
    private void NoteVersionInApps(string version)
    {
        if (!OperatingSystem.IsWindows()) return;   // no registry, no Settings > Apps
        try
        {
            using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
                @"Software\Microsoft\Windows\CurrentVersion\Uninstall\AlviVik", writable: true);
            if (key?.GetValue("InstallLocation") is not string location) return;
            // Both paths are made absolute and compared without a trailing backslash and ignoring
            // case: C:\App\ and c:\app name the same folder.
            if (!string.Equals(Path.GetFullPath(location).TrimEnd('\\'),
                               Path.GetFullPath(_appDir).TrimEnd('\\'), StringComparison.OrdinalIgnoreCase))
                return;   // another install's key: its version is not ours to write
            key.SetValue("DisplayVersion", version);
        }
        catch (Exception e) when (e is System.Security.SecurityException
                                      or UnauthorizedAccessException
                                      or IOException)
        { _log("update: could not update the version in Settings > Apps: " + e.Message); }
    }

    /// <summary>The moment they chose: install, then relaunch.</summary>
    public bool InstallAndRestart()
    {
        if (!Install()) return false;
        try
        {
            // When the runtime can't report its own path, the exe in the app folder is used
            // instead.
            var exe = Environment.ProcessPath ?? Path.Combine(_appDir, "AlviVik.exe");
            Process.Start(new ProcessStartInfo(exe)
            {
                UseShellExecute = false,
                WorkingDirectory = _appDir,
                ArgumentList = { AfterUpdateFlag, Environment.ProcessId.ToString(CultureInfo.InvariantCulture) },
            });
            // True means the new process was started; ending this one is not done here.
            return true;
        }
        catch (Exception e) when (e is System.ComponentModel.Win32Exception or IOException)
        {
            _log("update: installed, but could not start the new version: " + e.Message);
            Set(new UpdateState.Failed("The update is installed. Quit and open AlviVik again to use it."));
            return false;
        }
    }

    /// <summary>Applies a downloaded update when the app quits anyway.</summary>
    public void InstallOnQuit()
    {
        // Install already catches IO failures. This catch covers everything else, so nothing
        // escapes the quit path.
        try { Install(); }
        catch (Exception e) { _log("update: install on quit failed: " + e.Message); }
    }

    public void Dispose()
    {
        // The timer goes first, so no new tick starts a check against a disposed client.
        _timer.Dispose();
        _http.Dispose();
        _busy.Dispose();
    }

    private void Set(UpdateState state)
    {
        using (_gate.EnterScope()) _state = state;
        // Raised outside the lock, on whichever thread called Set, which is often a timer or
        // thread-pool thread.
        Changed?.Invoke();
    }
}
