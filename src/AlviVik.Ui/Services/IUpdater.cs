namespace AlviVik.Ui.Services;

/// <summary>
/// How this build gets its updates (the zip build's own updater, the store's, or none), so the
/// Settings page and the tray ask the same questions whichever it is.
/// </summary>
public interface IUpdater
{
    /// <summary>
    /// The current update state. Re-read it on Changed, which may arrive off the UI thread.
    /// </summary>
    UpdateState State { get; }

    /// <summary>Raised, possibly off the UI thread, when <see cref="State"/> changes.</summary>
    event Action? Changed;

    /// <summary>Checks for a release; <paramref name="userAsked"/> checks even with automatic checks off.</summary>
    Task CheckAsync(bool userAsked);

    /// <summary>
    /// Fetches the release found by CheckAsync, for InstallAndRestart or InstallOnQuit to install.
    /// </summary>
    Task DownloadAsync();

    /// <summary>Installs what was downloaded and starts the new version; false when it can't.</summary>
    bool InstallAndRestart();

    /// <summary>Installs what was downloaded as the app quits anyway.</summary>
    void InstallOnQuit();
}
