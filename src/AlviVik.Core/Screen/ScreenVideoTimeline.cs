namespace AlviVik.Core.Screen;

/// <summary>
/// Where one screen session's video samples sit on the PCM timeline.
///
/// The same clock as <see cref="ScreenAudioTimeline"/>: the first admitted
/// frame defines zero. The two differ exactly where the provider does. A
/// microphone buffer carries contiguous PCM, so its clock advances by samples.
/// Screen capture does not work that way. A frame arrives when the screen
/// changes, a static desktop can go quiet for seconds, and the audio clock
/// keeps running through the gap.
///
/// So the video clock is its own and its rate is the capture cadence it asked
/// for. When the display stalls the writer repeats the last picture up to the
/// clock the audio now sits on rather than leaving the track empty for the gap.
///
/// Owned by the writer and therefore confined to its queue.
/// </summary>
public sealed class ScreenVideoTimeline(double originHostSeconds)
{
    /// <summary>Thirty frames a second, in 100 ns ticks.</summary>
    public const long FrameInterval = ScreenVideo.HundredNsPerSecond / ScreenVideo.FramesPerSecond;

    /// <summary>How far early a frame may land before it is the one that tick was promised for.</summary>
    public const long Allowance = FrameInterval / 8;

    /// <summary>One second of video. The display produces nothing while the content has not changed, which is the normal state of a screen.</summary>
    public const long RepeatAfter = TimeSpan.TicksPerSecond;

    /// <summary>
    /// Host clock value (seconds) of the start of the session.
    /// </summary>
    public double OriginHostSeconds { get; } = originHostSeconds;

    /// <summary>
    /// Tick of the last placed frame, counting repeats and the final one; null until the first
    /// frame is admitted.
    /// </summary>
    public long? Last { get; private set; }

    /// <summary>
    /// The tick for a fresh frame, or null when it arrived early and is the
    /// same frame as the last one. The first frame is placed at zero.
    /// </summary>
    public long? Admit(double hostSeconds)
    {
        // NaN or infinite times are never placed and do not start the clock.
        if (double.IsNaN(hostSeconds) || double.IsInfinity(hostSeconds)) return null;
        // Measured from OriginHostSeconds, while the first admitted frame is pinned to 0 below.
        var raw = (long)Math.Round((hostSeconds - OriginHostSeconds) * ScreenVideo.HundredNsPerSecond, MidpointRounding.AwayFromZero);
        if (Last is not { } last)
        {
            Last = 0;
            return 0;
        }
        // FrameInterval is 333,333 ticks and Allowance 41,666, so a frame needs at least 291,667
        // ticks after the last. Earlier or out-of-order frames give null and leave Last alone.
        if (raw < last + FrameInterval - Allowance) return null;
        Last = raw;
        return raw;
    }

    /// <summary>
    /// The frame to repeat while the display sends nothing, up to
    /// <paramref name="audioEnd"/>. Null until the gap reaches a second, or
    /// before the first frame, which alone would leave the timeline with no origin.
    /// One repeat a second, not one a spin.
    /// </summary>
    public long? Repeat(long audioEnd)
    {
        // RepeatAfter equals HundredNsPerSecond (10,000,000). Moving Last to audioEnd makes the
        // next repeat wait another second, and makes the next fresh frame land a frame interval
        // past it.
        if (Last is not { } last || audioEnd - last < RepeatAfter) return null;
        Last = audioEnd;
        return audioEnd;
    }

    /// <summary>
    /// The frame that closes the picture when audio outlasts video, one frame
    /// interval before <paramref name="audioEnd"/>, so the video track runs to
    /// the end of the audio. Null before the first frame or when the last
    /// frame is already that late.
    /// </summary>
    public long? Final(long audioEnd)
    {
        if (Last is not { } last) return null;
        // audioEnd 10,000,000 gives a closing frame at 9,666,667.
        var t = audioEnd - FrameInterval;
        if (t <= last) return null;
        Last = t;
        return t;
    }
}
