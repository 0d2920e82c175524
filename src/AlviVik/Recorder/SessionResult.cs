/*
 * Models a recording session as a closed set of phases, where Saved and Failed carry their
 * outcome, and bundles the current phase with caveats, duration, note text and stop time.
 */
using System;
using System.Collections.Generic;

namespace AlviVik.App.Recorder;

public abstract record SessionPhase
{
    /// <summary>
    /// The private constructor lets only the nested records derive from this type, so a switch over
    /// these six phases covers every case.
    /// </summary>
    private SessionPhase() { }

    public sealed record Idle : SessionPhase;
    public sealed record Requesting : SessionPhase;
    public sealed record Recording : SessionPhase;
    public sealed record Saving : SessionPhase;
    public sealed record Saved(string NoteId, string Path) : SessionPhase;
    public sealed record Failed(string Message) : SessionPhase;
}

public sealed record SessionResult(
    SessionPhase Phase,
    IReadOnlyList<string> Caveats,
    double DurationSeconds,
    string? NoteText,
    TimeSpan? StoppedAfter);
