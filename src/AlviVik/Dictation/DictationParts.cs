using AlviVik.App.Recorder;
using AlviVik.Core.Dictation;
using AlviVik.Core.Transcript;
using AlviVik.Platform.Dictation;

namespace AlviVik.App.Dictation;

/// <summary>The seams the controller is given.</summary>
internal sealed record DictationParts(
    IDictationKeys Keys,
    IDictationPill Pill,
    Func<TargetFacts> Target,
    ITextInserter Inserter,
    Func<IMicSource> CreateMic,
    Func<(EngineReadiness Readiness, IEngine? Engine)> Engine,
    Func<bool> RecordingBusy,
    Func<IReadOnlyList<VocabularyReplacement>> Aliases,
    Func<bool> Enabled);
