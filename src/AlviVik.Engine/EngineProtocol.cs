/*
 * Defines the records exchanged to load models, report readiness, open, close and finish
 * per-channel streams, carry running and final segments with speaker turns, and report faults; a
 * source-generated context registers every record for System.Text.Json.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using AlviVik.Core;
using AlviVik.Core.Transcript;

namespace AlviVik.Engine;

public sealed record LoadMsg(string AsrPath, string DiarPath, int Gpu, DiarGeometry Geometry,
    string? VadPath = null);
/// <summary>
/// Backend defaults to an empty string, Device to null and VoiceActivity to false when a caller
/// leaves them out.
/// </summary>
public sealed record ReadyMsg(bool Transcribing, bool Diarizing, IReadOnlyList<string> Problems, int VramUsedMiB,
    string Backend = "", string? Device = null, bool VoiceActivity = false);
public sealed record OpenMsg(string Channel, bool Diarize);
public sealed record CloseMsg(string Channel);
public sealed record FinishMsg(string Channel);
/// <summary>
/// BacklogSec is required, while ProcessedSec defaults to 0 and the two nullable times default to
/// null when not given.
/// </summary>
public sealed record UpdateMsg(string Channel, IReadOnlyList<Segment> Segments, IReadOnlyList<SpeakerTurn> Turns,
    double BacklogSec, double ProcessedSec = 0, double? VoiceDecidedSec = null, double? LastSpeechSec = null);
public sealed record FinalMsg(string Channel, IReadOnlyList<Segment> Segments, IReadOnlyList<SpeakerTurn> Turns);
public sealed record FaultMsg(string Kind, string Message);

/// <summary>The pipe's messages, serialized without reflection so both ends agree on one shape.</summary>
[JsonSerializable(typeof(LoadMsg))]
[JsonSerializable(typeof(ReadyMsg))]
[JsonSerializable(typeof(OpenMsg))]
[JsonSerializable(typeof(CloseMsg))]
[JsonSerializable(typeof(FinishMsg))]
[JsonSerializable(typeof(UpdateMsg))]
[JsonSerializable(typeof(FinalMsg))]
[JsonSerializable(typeof(FaultMsg))]
internal sealed partial class PipeJsonContext : JsonSerializerContext;
