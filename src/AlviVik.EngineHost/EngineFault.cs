using AlviVik.Engine;

namespace AlviVik.EngineHost;

// What the app is told when a channel's engine call fails: "oom" when memory ran out,
// "runtime" for everything else, with the error's own message.
static class EngineFault
{
    /// <summary>
    /// A NativeSpeechException keeps its own kind, a managed OutOfMemoryException is also "oom",
    /// and anything else is "runtime".
    /// </summary>
    public static FaultMsg Classify(Exception error) => error switch
    {
        NativeSpeechException native => new(native.Kind, native.Message),
        OutOfMemoryException => new("oom", error.Message),
        _ => new("runtime", error.Message),
    };
}
