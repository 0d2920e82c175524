namespace AlviVik.Core.Store;

/// <summary>What the decoder can say about an <b>opened</b> file.</summary>
public readonly record struct AudioProbe(long Frames, double SampleRate);

/// <summary>
/// One read of a file's audio, enough to judge a recording without chasing paths.
/// A path that cannot be read yields a missing, unreadable value rather than raising.
/// <see cref="Frames"/> is <c>0</c> for every kind but <see cref="AudioContent.Audio"/>.
/// </summary>
public sealed record AudioEvidence(bool Exists, long Size, AudioContent Content, long Frames = 0,
                                   double? Seconds = null)
{
    /// <summary>
    /// Reads a file's audio.
    ///
    /// <para>
    /// <paramref name="probe"/> opens the container and takes its decoded length. It may throw for
    /// a container it cannot open, and <b>that</b> is a judgement (unreadable), where
    /// <see cref="Inbox.StatRegular"/> failing is nothing read at all.
    /// </para>
    /// </summary>
    public static AudioEvidence Read(string path, Func<string, AudioProbe?> probe)
    {
        // When StatRegular yields nothing, the file counts as missing with size 0, and the probe
        // is never run.
        if (Inbox.StatRegular(path) is not (var size, _, _))
            return new AudioEvidence(false, 0, AudioContent.Unreadable);

        AudioProbe? decoded;
        // Any exception from the probe is handled like a null result: the file exists but counts
        // as unreadable.
        try { decoded = probe(path); }
        catch (Exception) { decoded = null; }
        if (decoded is not { } p)
            return new AudioEvidence(true, size, AudioContent.Unreadable);

        // Zero or negative frames count as silent. Seconds stays null unless the rate is positive;
        // 96000 frames at 48000 Hz gives 2.0.
        return p.Frames > 0
            ? new AudioEvidence(true, size, AudioContent.Audio, p.Frames,
                                p.SampleRate > 0 ? p.Frames / p.SampleRate : null)
            : new AudioEvidence(true, size, AudioContent.Silent);
    }

    /// <summary>
    /// Whether <b>this</b> copy is the better of two to keep. Only a copy with audio can be better:
    ///
    /// <list type="bullet">
    ///   <item>against another copy with audio, when it holds strictly more frames;</item>
    ///   <item>against a silent copy, always;</item>
    ///   <item>against anything else, when that copy is missing or strictly smaller.</item>
    /// </list>
    /// </summary>
    public bool IsBetterThan(AudioEvidence other) => Content == AudioContent.Audio && other.Content switch
    {
        AudioContent.Audio    => other.Frames < Frames,
        AudioContent.Silent   => true,
        _                     => !other.Exists || other.Size < Size,
    };
}
