namespace AlviVik.Engine;

/// <summary>
/// The speech engine as a recording or a dictation uses it: channels opened, fed
/// and finished, words back as events. Whether an engine runs at all is the
/// implementation's business, so callers never branch on it.
/// </summary>
public interface IEngine
{
    event Action<UpdateMsg>? Updated;

    event Action<FaultMsg>? Failed;

    /// <param name="diarize">Whether the channel's speakers are told apart.</param>
    Task OpenAsync(string channel, bool diarize);

    void Push(string channel, float[] samples);

    Task<FinalMsg> FinishAsync(string channel);

    Task CloseAsync(string channel);
}

/// <summary>The engine in its own process, through the client that started it.</summary>
public sealed class EngineClientEngine : IEngine
{
    private readonly EngineClient client;

    public EngineClientEngine(EngineClient client)
    {
        ArgumentNullException.ThrowIfNull(client);
        this.client = client;
    }

    public event Action<UpdateMsg>? Updated
    {
        add => client.Update += value;
        remove => client.Update -= value;
    }

    public event Action<FaultMsg>? Failed
    {
        add => client.Fault += value;
        remove => client.Fault -= value;
    }

    public Task OpenAsync(string channel, bool diarize) => client.OpenAsync(channel, diarize);

    public void Push(string channel, float[] samples) => client.Push(channel, samples);

    public Task<FinalMsg> FinishAsync(string channel) => client.FinishAsync(channel);

    public Task CloseAsync(string channel) => client.CloseAsync(channel);
}

/// <summary>
/// No engine, and the sentence that says why: every channel it is asked for is
/// refused with that sentence, so the recording goes on as audio only.
/// </summary>
public sealed class UnavailableEngine : IEngine
{
    public UnavailableEngine(string caveat)
    {
        ArgumentNullException.ThrowIfNull(caveat);
        Caveat = caveat;
    }

    public string Caveat { get; }

    public event Action<UpdateMsg>? Updated { add { } remove { } }

    public event Action<FaultMsg>? Failed { add { } remove { } }

    public Task OpenAsync(string channel, bool diarize) => Task.FromException(new TranscriptionUnavailableException(Caveat));

    /// <summary>Audio for no engine goes nowhere.</summary>
    public void Push(string channel, float[] samples)
    {
    }

    public Task<FinalMsg> FinishAsync(string channel) =>
        Task.FromException<FinalMsg>(new TranscriptionUnavailableException(Caveat));

    public Task CloseAsync(string channel) => Task.CompletedTask;
}

/// <summary>Transcription is off for this run; the message is the caveat the note carries.</summary>
public sealed class TranscriptionUnavailableException(string message) : Exception(message);
