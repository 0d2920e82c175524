namespace AlviVik.Core.Dictation;

/// <summary>How a dictation finished: the gate's verdict, the text, and when it was decided.</summary>
public sealed record DictationOutcome(SilenceGate.Verdict Verdict, string Text, double At);
