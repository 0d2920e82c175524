using AlviVik.Core.Dictation;
using AlviVik.Engine;

namespace AlviVik.EngineHost;

// What a Load hands back: the engine (null on failure), the message for the client,
// and the voice-activity model when one was loaded.
sealed record LoadResult(INativeSpeech? Native, ReadyMsg Ready, SileroModel? Vad = null);
