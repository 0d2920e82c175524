/*
 * Push feeds audio, Drain collects results, Finish closes input.
 */
namespace AlviVik.Engine;

/// <summary>A live recognition stream.</summary>
public interface IAsrStream : IDisposable
{
    void Push(ReadOnlySpan<float> pcm16k);

    IEnumerable<AsrResult> Drain();

    void Finish();
}
