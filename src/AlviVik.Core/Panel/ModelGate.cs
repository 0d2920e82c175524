/*
 * Tracks whether two models are ready. Callers pass each event through Reduce, which returns the
 * next immutable state, and then read Progress or FailureTitle from that state. Loading becomes
 * Ready once transcription and labels have both reported, in either order, and a failure holds
 * until Retry or Started.
 */
namespace AlviVik.Core.Panel;

public abstract record ModelGateEvent
{
    /// <summary>
    /// The private constructor limits the event set to the nested records below.
    /// </summary>
    private ModelGateEvent() { }

    public sealed record Started : ModelGateEvent;
    public sealed record TranscriptionReady : ModelGateEvent;
    public sealed record LabelsReady : ModelGateEvent;
    public sealed record Failed(GateModel Model, string Reason) : ModelGateEvent;
    public sealed record Retry : ModelGateEvent;
}

public static class ModelGate
{
    /// <summary>
    /// Started is matched first, so it resets even Ready or Failed. For example, LabelsReady gives
    /// Loading(false, true), and a following TranscriptionReady gives Ready.
    /// </summary>
    public static ModelGateState Reduce(ModelGateState state, ModelGateEvent e) => (state, e) switch
    {
        (_, ModelGateEvent.Started) => new ModelGateState.Loading(false, false),
        (ModelGateState.Failed, ModelGateEvent.Retry) => new ModelGateState.Loading(false, false),
        (ModelGateState.Failed, _) => state,
        (ModelGateState.Ready, _) => state,
        (ModelGateState.Loading, ModelGateEvent.Failed f) => new ModelGateState.Failed(f.Model, f.Reason),
        (ModelGateState.Loading l, ModelGateEvent.TranscriptionReady) =>
            l.Labels ? new ModelGateState.Ready() : new ModelGateState.Loading(Transcription: true, Labels: false),
        (ModelGateState.Loading l, ModelGateEvent.LabelsReady) =>
            l.Transcription ? new ModelGateState.Ready() : new ModelGateState.Loading(Transcription: false, Labels: true),
        _ => state,
    };

    /// <summary>
    /// Each finished model adds 0.5, and Failed reports 0.
    /// </summary>
    public static double Progress(ModelGateState state) => state switch
    {
        ModelGateState.Ready => 1.0,
        ModelGateState.Loading l => (l.Transcription ? 0.5 : 0.0) + (l.Labels ? 0.5 : 0.0),
        _ => 0.0,
    };

    /// <summary>
    /// Any model other than Transcription gets the speaker labels title.
    /// </summary>
    public static string FailureTitle(GateModel model) => model switch
    {
        GateModel.Transcription => "Couldn't prepare Live transcription",
        _ => "Couldn't prepare Speaker labels",
    };
}
