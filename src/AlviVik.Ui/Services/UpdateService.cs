namespace AlviVik.Ui.Services;

/// <summary>What the update UI should show. A closed hierarchy, not a bag of nullable fields, so
/// the page can switch on the case instead of guessing which fields mean anything.</summary>
public abstract record UpdateState
{
    /// <summary>
    /// The private constructor keeps the hierarchy closed: only these nested records can derive
    /// from it, so a switch over them covers every state.
    /// </summary>
    private UpdateState() { }

    public sealed record Idle : UpdateState;
    public sealed record Checking : UpdateState;
    public sealed record UpToDate : UpdateState;

    /// <summary>Published, but the rollout policy says this install isn't eligible yet. Not a
    /// failure, and not "up to date" either: the version is real, there's just no action.</summary>
    public sealed record OutsideWindow(string Version, string Until) : UpdateState;

    /// <summary>
    /// Notes may be null, so the page has to show the version without them.
    /// </summary>
    public sealed record Available(string Version, string? Notes) : UpdateState;

    public sealed record Downloading(string Version, double Fraction) : UpdateState;

    /// <summary>Downloaded, waiting for the user. Nothing restarts on its own.</summary>
    public sealed record Ready(string Version, string? Notes) : UpdateState;

    /// <summary>There is no staged update to apply, so "Restart to update" can't work.</summary>
    public sealed record CannotInstall(string Version) : UpdateState;

    public sealed record Failed(string Message) : UpdateState;

    /// <summary>Microsoft Store / other servicing owns the update. Not this code's business.</summary>
    public sealed record ManagedByStore : UpdateState;
}
