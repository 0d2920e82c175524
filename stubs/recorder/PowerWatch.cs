// Stands in for PowerWatch / PowerEvents, the Windows build's suspend and resume notifications
// (WM_POWERBROADCAST) and its keep-awake request (SetThreadExecutionState): nothing on these
// machines tells the app of a sleep, so no event is ever raised and KeepAwake does nothing.
namespace AlviVik.App.Recorder;

public sealed class PowerWatch : IDisposable
{
    public void Start() { }

    public void Dispose() { }
}

public sealed class PowerEvents : IPowerEvents
{
    public PowerEvents(PowerWatch watch) => ArgumentNullException.ThrowIfNull(watch);

    public event Action Suspending { add { } remove { } }

    public event Action Resumed { add { } remove { } }

    public void KeepAwake(bool on) { }
}
