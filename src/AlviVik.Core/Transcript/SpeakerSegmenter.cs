using System.Globalization;

namespace AlviVik.Core.Transcript;

/// Speaker turns from per-frame speaker probabilities.
///
/// Each frame carries one probability per slot; a run of frames above
/// <see cref="Threshold"/> in one slot is one turn for that slot's voice.
public sealed class SpeakerSegmenter
{
    /// How many voices one frame holds probabilities for.
    public const int Slots = 8;

    /// The probability above which a slot counts as speaking.
    public const float Threshold = 0.5f;

    /// The length of one frame in seconds.
    public const double FrameSeconds = 0.01;

    private readonly string prefix;
    /// <summary>
    /// Per slot, the frame its current run began at, or null while that slot is silent.
    /// </summary>
    private readonly int?[] open = new int?[Slots];
    private readonly List<SpeakerTurn> closed = [];

    public SpeakerSegmenter(string prefix)
    {
        this.prefix = prefix;
    }

    /// Whether a run of frames spans at least 0.2 seconds.
    public static bool LongEnough(int frames) =>
        frames * 0.01f >= 0.2f;

    /// <summary>
    /// Counts skipped frames too, so frame indices and turn times stay on the recording's clock
    /// across Append and Skip calls.
    /// </summary>
    public int Frames { get; private set; }

    /// Walk a buffer of probabilities, <see cref="Slots"/> to a frame.
    public void Append(ReadOnlySpan<float> probabilities, int frameCount)
    {
        // Checked before any state changes, so a short buffer leaves the segmenter untouched;
        // extra values are ignored.
        if (probabilities.Length < frameCount * Slots)
            throw new ArgumentException("short probability buffer", nameof(probabilities));
        for (var j = 0; j < frameCount; j++)
        {
            var frame = Frames + j;
            for (var slot = 0; slot < Slots; slot++)
            {
                // Strictly above: exactly 0.5 counts as silent.
                var speaking = probabilities[j * Slots + slot] > Threshold;
                // A run still open at the buffer's end stays open into the next Append, so turns
                // can span calls.
                if (speaking && open[slot] is null) open[slot] = frame;
                else if (!speaking && open[slot] is { } began) Close(slot, began, frame);
            }
        }
        Frames += frameCount;
    }

    /// A skipped region's frames, without their probabilities.
    public void Skip(int frameCount)
    {
        // Open turns end where the skipped region begins, so no turn spans frames without
        // probabilities.
        Finish();
        Frames += frameCount;
    }

    /// End every open turn at the current frame. Idempotent.
    public void Finish()
    {
        // Close clears the slot, so a second call finds nothing open.
        for (var slot = 0; slot < Slots; slot++)
            if (open[slot] is { } began) Close(slot, began, Frames);
    }

    /// The turns so far, including open ones, ordered by start and then speaker.
    public List<SpeakerTurn> Turns
    {
        get
        {
            // Open runs are reported as ending now without being closed, and only once long
            // enough.
            var result = new List<SpeakerTurn>(closed);
            for (var slot = 0; slot < Slots; slot++)
                if (open[slot] is { } began && LongEnough(Frames - began))
                    result.Add(MakeTurn(slot, began, Frames));
            result.Sort((a, b) =>
            {
                var order = a.Start.CompareTo(b.Start);
                return order != 0 ? order : string.CompareOrdinal(a.Speaker, b.Speaker);
            });
            return result;
        }
    }

    /// A run that is not long enough is dropped.
    private void Close(int slot, int began, int end)
    {
        // For example, a 15-frame run (0.15 s) is dropped.
        if (LongEnough(end - began)) closed.Add(MakeTurn(slot, began, end));
        open[slot] = null;
    }

    /// <summary>
    /// The label is the prefix followed by the slot number; began 120 and end 250 give 1.2 s to 2.5
    /// s.
    /// </summary>
    private SpeakerTurn MakeTurn(int slot, int began, int end)
    {
        return new SpeakerTurn(
            prefix + slot.ToString(CultureInfo.InvariantCulture),
            began * FrameSeconds,
            end * FrameSeconds);
    }
}
