namespace AlviVik.Engine;

/// <summary>The stream to the engine, and a way to stop it.</summary>
internal interface IEngineTransport : IAsyncDisposable
{
    Stream Stream { get; }

    /// <summary>
    /// This is a forced stop, separate from the async dispose the interface also requires.
    /// </summary>
    void Kill();
}
