namespace AlviVik.Engine;

using AlviVik.Core.Transcript;

/// <summary>One point of a recognition stream: its words, and whether they are settled or may still change.</summary>
public sealed record AsrResult(bool IsFinal, IReadOnlyList<Segment> Words);
