namespace AlviVik.Core.Updates;

/// <summary>
/// How far an update's install has come. Idle until one starts; a terminal step is one the
/// user has to act on, so the panel holds its notice until then.
/// </summary>
public abstract record UpdateInstallStep
{
    /// <summary>
    /// The private constructor limits subclasses to the nested records, so the switches here see
    /// every case.
    /// </summary>
    private UpdateInstallStep() { }

    public sealed record Idle : UpdateInstallStep;

    public sealed record Installing : UpdateInstallStep;

    public sealed record ReadyToRestart(string Version) : UpdateInstallStep;

    public sealed record Failed(string Reason) : UpdateInstallStep;

    public bool IsTerminal => this is ReadyToRestart or Failed;

    public string UserFacingText => this switch
    {
        Installing => "Installing the update…",
        ReadyToRestart r => $"AlviVik {r.Version} is ready. Restart to update.",
        Failed f => "The update could not be installed: " + f.Reason,
        _ => "",
    };
}
