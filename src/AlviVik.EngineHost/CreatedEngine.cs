using AlviVik.Engine;

namespace AlviVik.EngineHost;

/// The outcome of creating an engine, with the reason the geometry fell back when it did, the backend chosen and the
/// device, if any.
internal sealed record CreatedEngine(INativeSpeech Native, string? GeometryFallbackReason, string Backend = "", string? Device = null);
