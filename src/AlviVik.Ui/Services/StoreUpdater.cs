// App Store builds are updated only by Apple, and that is the App Store's rule rather
// than ours: the sandbox cannot swap its own bundle.
//
// For section 9.3.2 an app may not download or install executable code nor run an
// installer. An update reaches the device through the App Store or TestFlight and nowhere else,
// so there is nothing for the settings list to do and no way for JavaScript or WebAssembly to
// arrive. The display group offers no reinstall option.
namespace AlviVik.Ui.Services;

using System.Threading.Tasks;

/// <summary>An updater that reports that the store owns delivery and does nothing.</summary>
public sealed class StoreUpdater : IUpdater {
    /// <inheritdoc />
    public UpdateState State => new UpdateState.ManagedByStore();

    /// <inheritdoc />
    public event System.Action? Changed { add { } remove { } }

    /// <inheritdoc />
    public Task CheckAsync(bool userAsked) => Task.CompletedTask;

    /// <inheritdoc />
    public Task DownloadAsync() => Task.CompletedTask;

    /// <summary>Always declines, because the app cannot replace its own bundle under the sandbox.</summary>
    /// <returns>False, and the app keeps running.</returns>
    public bool InstallAndRestart() => false;

    /// <summary>Does nothing, because nothing was staged.</summary>
    public void InstallOnQuit() { }
}
