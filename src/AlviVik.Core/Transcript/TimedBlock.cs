namespace AlviVik.Core.Transcript;

/// One transcript block: its start time, its speaker label if any,
/// and its text.
public sealed record TimedBlock(double? Start, string? Speaker, string Text);
