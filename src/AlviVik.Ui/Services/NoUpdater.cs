// Update is a shared piece of UI, so its section needs something to hold when an updater
// has not been attached.
namespace AlviVik.Ui.Services;

using System.Threading.Tasks;

/// <summary>An updater that does nothing, for the Ui project and its tests.</summary>
public sealed class NoUpdater : IUpdater {
    /// <summary>The shared instance.</summary>
    public static readonly NoUpdater Instance = new NoUpdater();

    /// <inheritdoc />
    public UpdateState State => new UpdateState.Idle();

    /// <inheritdoc />
    public event System.Action? Changed { add { } remove { } }

    /// <inheritdoc />
    public Task CheckAsync(bool userAsked) => Task.CompletedTask;

    /// <inheritdoc />
    public Task DownloadAsync() => Task.CompletedTask;

    /// <inheritdoc />
    public bool InstallAndRestart() => false;

    /// <inheritdoc />
    public void InstallOnQuit() { }
}
