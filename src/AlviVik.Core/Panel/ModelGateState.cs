namespace AlviVik.Core.Panel;

/// <summary>
/// What the apply gate says about the models, as the panel presents it.
///
/// Failed carries a reason so the consent row can show what went wrong.
/// </summary>
public abstract record ModelGateState
{
    /// <summary>
    /// The private constructor closes the set to Loading, Ready and Failed, so a switch over those
    /// three covers every case.
    /// </summary>
    private ModelGateState()
    {
    }

    /// <summary>The models are still loading.</summary>
    public sealed record Loading(bool Transcription, bool Labels) : ModelGateState;

    /// <summary>
    /// Carries no data. Every model has passed the gate.
    /// </summary>
    public sealed record Ready : ModelGateState;

    /// <param name="Model">Which model the apply step failed on, for naming it.</param>
    /// <param name="Reason">The row's second line.</param>
    public sealed record Failed(GateModel Model, string Reason) : ModelGateState;
}
