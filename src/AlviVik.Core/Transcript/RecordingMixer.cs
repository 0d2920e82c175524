namespace AlviVik.Core.Transcript;

// One slice of the recording: the interleaved stereo plus each channel's
// mono. L is the mic and R the system.
public sealed record MixedFrame(
    int StartSample,
    float[] Stereo,
    float[] Mic,
    float[] System);

// Pairs the two capture streams into time-locked frames.
//
// The mic is the reference. A frame is emitted once both lanes reach its
// end, or once the mic has run LagSamples past it without system audio (or
// when no system audio is expected at all); whatever the system lane lacks
// is silence.
//
// Alignment is host-clock: each batch is placed at its host time relative to
// the first mic batch. A batch ahead of its lane's cursor means a quiet
// stretch on that channel, which is filled with zeros; a batch behind it
// overlaps what is already there, and the overlap is skipped. Offsets within
// a couple of milliseconds are treated as rounding.
public sealed class RecordingMixer
{
    /// <summary>
    /// Index 0 is the mic lane and 1 the system lane, matching the MixerChannel cast in Push. Each
    /// lane holds only the samples from emitted up to its cursor.
    /// </summary>
    private readonly List<float>[] lanes = [[], []];
    private readonly int[] cursors = [0, 0];
    private int emitted;
    private readonly int tolerance;

    public RecordingMixer(
        bool expectsSystem,
        double sampleRate = 48000,
        int frameLength = 960,
        double lagSeconds = 0.5)
    {
        SampleRate = sampleRate;
        FrameLength = frameLength;
        // For example, 0.5 s at 48000 Hz gives 24000 samples of mic run-ahead before a frame stops
        // waiting for system audio.
        LagSamples = (int)Math.Round(lagSeconds * sampleRate, MidpointRounding.AwayFromZero);
        ExpectsSystem = expectsSystem;
        // For example, 0.002 s at 48000 Hz gives 96 samples. Offsets this small are treated as
        // rounding and not filled or trimmed.
        tolerance = (int)Math.Round(0.002 * sampleRate, MidpointRounding.AwayFromZero);
    }

    public double SampleRate { get; }
    public int FrameLength { get; }
    public int LagSamples { get; }

    // Whether frames wait for system audio.
    public bool ExpectsSystem { get; set; }

    // Host time of the first mic batch
    public double? OriginHostSeconds { get; private set; }

    // The mic lane's frontier, in seconds
    public double ElapsedSeconds => cursors[(int)MixerChannel.Mic] / SampleRate;

    // Append one batch and return any frames that became producible.
    // System batches arriving before the first mic batch are ignored.
    public List<MixedFrame> Push(MixerChannel channel, IReadOnlyList<float> samples, double? hostSeconds)
    {
        var lane = (int)channel;

        if (OriginHostSeconds is null)
        {
            if (channel != MixerChannel.Mic) return Drain(force: false);
            // A mic batch without host time leaves the origin unset, so a later timed mic batch
            // can still set it. Until then, batches are placed at the cursor.
            if (hostSeconds is double origin) OriginHostSeconds = origin;
        }

        if (samples.Count == 0) return Drain(force: false);

        var sampleStart = cursors[lane];
        if (hostSeconds is double host && OriginHostSeconds is double start)
        {
            // For example, a batch 1.5 s after the origin at 48000 Hz starts at sample 72000.
            sampleStart = (int)Math.Round((host - start) * SampleRate,
                MidpointRounding.AwayFromZero);
        }

        // Ahead of the cursor: a lull on that channel. Filling it keeps every
        // channel's samples at their stream index.
        // Behind the cursor by more than rounding: skip the overlap; a batch
        // lying wholly behind is dropped.
        var drop = 0;
        if (sampleStart > cursors[lane] + tolerance)
        {
            var gap = sampleStart - cursors[lane];
            // trailing edge: start - gap is exactly cursor
            lanes[lane].AddRange(Enumerable.Repeat(0f, gap));
            cursors[lane] += gap;
        }
        else if (sampleStart < cursors[lane] - tolerance)
        {
            var overlap = cursors[lane] - sampleStart;
            if (overlap >= samples.Count) return Drain(force: false);
            drop = overlap;
        }

        for (var i = drop; i < samples.Count; i++)
        {
            lanes[lane].Add(samples[i]);
        }
        cursors[lane] += samples.Count - drop;
        return Drain(force: false);
    }

    // End of recording: pad both lanes with silence up to the next whole
    // frame past the furthest cursor and emit everything left.
    public List<MixedFrame> Flush()
    {
        var maxCursor = Math.Max(cursors[0], cursors[1]);
        if (maxCursor <= emitted) return [];

        // Rounds up to whole frames counted from emitted. For example, with emitted 1920,
        // maxCursor 2000 and FrameLength 960, end is 2880.
        var end = ((maxCursor - emitted + FrameLength - 1) / FrameLength) * FrameLength + emitted;

        for (var lane = 0; lane < 2; lane++)
        {
            if (cursors[lane] >= end) continue;
            lanes[lane].AddRange(Enumerable.Repeat(0f, end - cursors[lane]));
            cursors[lane] = end;
        }

        return Drain(force: true);
    }

    private List<MixedFrame> Drain(bool force)
    {
        var frames = new List<MixedFrame>();
        while (true)
        {
            var end = emitted + FrameLength;
            var micReady = cursors[0] >= end;
            // System counts as ready once the mic cursor is LagSamples or more past the frame's
            // end, even with no system samples.
            var systemReady = cursors[1] >= end || !ExpectsSystem || !(cursors[0] < end + LagSamples);
            if (!force && !(micReady && systemReady)) break;
            // Take lifts both cursors to end, so this is what stops a forced drain once both lanes
            // are used up. Without it, a forced drain would loop forever.
            if (cursors[0] < end && cursors[1] < end) break;
            frames.Add(Take(end));
        }
        return frames;
    }

    private MixedFrame Take(int end)
    {
        var mono = new float[2][];
        for (var lane = 0; lane < 2; lane++)
        {
            // A lane short of the frame contributes what it has, padded with
            // silence, and its cursor is pulled up to the frame's end.
            var available = cursors[lane] - emitted;
            var take = Math.Min(FrameLength, Math.Max(0, available));

            var frame = new float[FrameLength];
            // The array starts zeroed, so whatever follows the copied samples is already silence.
            this.lanes[lane].CopyTo(0, frame, 0, take);
            this.lanes[lane].RemoveRange(0, take);
            // Nothing is stored for the padded part, so the lane list stays empty and in step with
            // emitted. Later batches timed before end are then trimmed as overlap.
            if (cursors[lane] < end) cursors[lane] = end;
            mono[lane] = frame;
        }

        var stereo = new float[FrameLength * 2];
        for (var i = 0; i < FrameLength; i++)
        {
            stereo[i * 2] = mono[0][i];
            stereo[i * 2 + 1] = mono[1][i];
        }

        var result = new MixedFrame(emitted, stereo, mono[0], mono[1]);
        emitted = end;
        return result;
    }
}
