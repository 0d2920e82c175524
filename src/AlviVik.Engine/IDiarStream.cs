/*
 * Push feeds audio; CopyProbs copies per-speaker probabilities for frames ProbsStart up to
 * FrameCount.
 */
namespace AlviVik.Engine;

/// <summary>A live diarization stream.</summary>
public interface IDiarStream : IDisposable
{
    void Push(ReadOnlySpan<float> pcm16k);

    long FrameCount { get; }

    long ProbsStart { get; }

    int CopyProbs(Span<float> destination);

    void Finish();
}
