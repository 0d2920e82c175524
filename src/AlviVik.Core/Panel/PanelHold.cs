/*
 * Names why the panel is being held, or gives null when nothing holds it. Reason ranks a trace
 * hold over text editing over the phase, and only Requesting and Failed give a hold.
 */
namespace AlviVik.Core.Panel;

public abstract record PanelHold
{
    /// <summary>
    /// The private constructor keeps the nested records as the only subtypes, so the ToString
    /// switch covers each of them.
    /// </summary>
    private PanelHold() { }

    public static PanelHold? Reason(Phase phase, bool editingText, bool traceHold = false) =>
        traceHold ? new TraceHold() :
        editingText ? new EditingText() :
        phase switch
        {
            Phase.Requesting => new Busy(phase),
            Phase.Failed => new Failed(),
            _ => null,
        };

    public sealed record TraceHold : PanelHold;
    public sealed record EditingText : PanelHold;
    public sealed record Failed : PanelHold;
    public sealed record Busy(Phase Phase) : PanelHold;

    public sealed override string ToString() => this switch
    {
        TraceHold => "trace hold",
        EditingText => "a text field is being edited",
        Failed => "failed",
        Busy b => "busy (" + PhaseNames.Of(b.Phase) + ")",
        _ => "",
    };
}
