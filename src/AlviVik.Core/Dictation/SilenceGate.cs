namespace AlviVik.Core.Dictation;

/// <summary>
/// The decision at the heart of the pause model: a pure function of events in,
/// verdict out, so "wait until the user has said nothing for N seconds" is
/// decided here and nowhere else.
///
/// <para><b>Silence is measured from what the user did.</b>
/// Words arrive through <see cref="Heard"/>; loudness through <see cref="Level"/>;
/// the voice-activity answer through <see cref="Voice"/>; the end of recognized
/// speech through <see cref="Spoke"/>.</para>
/// </summary>
public sealed class SilenceGate
{
    public enum Verdict
    {
        /// <summary>Keep recording.</summary>
        Waiting,

        /// <summary>Enough silence with words recognized — insert now.</summary>
        Insert,

        /// <summary>
        /// The give-up time or the cap has passed with nothing recognized.
        /// <b>No words may be inserted.</b>
        /// </summary>
        GiveUp,

        /// <summary>
        /// The cap was reached with words recognized.
        /// </summary>
        Cap,
    }

    private readonly double _start, _insertAfter, _giveUpAfter, _cap;
    private readonly float _speechLevel;

    private double? _lastSpeech;
    private int _words;

    public SilenceGate(
        double start,
        double insertAfter = 2.0,
        double giveUpAfter = 5.0,     // no words inside 5s → give up
        double cap = 120.0,           // max dictation slice
        float speechLevel = 0.02f)
    {
        _start = start;
        _insertAfter = insertAfter;
        _giveUpAfter = giveUpAfter;
        _cap = cap;
        _speechLevel = speechLevel;
    }

    /// <param name="wordCount">Words recognized so far in this slice (cumulative).</param>
    public void Heard(int wordCount, double t)
    {
        // Counts are cumulative, so a repeated or smaller count does not move the speech time.
        if (wordCount <= _words) return;
        _words = wordCount;
        // Max keeps the speech time from moving backward when events arrive out of order.
        _lastSpeech = Math.Max(_lastSpeech ?? t, t);
    }

    /// <summary>
    /// Mic RMS. Loud enough input after words were recognized extends the speech.
    ///
    /// Ignored once the voice-activity detector has answered — see <see cref="Voice"/>.
    /// </summary>
    public void Level(float rms, double t)
    {
        if (_voiced) return;
        // Loudness counts only after some words, so noise alone can't hold off the give-up.
        if (_words > 0 && rms >= _speechLevel) _lastSpeech = Math.Max(_lastSpeech ?? t, t);
    }

    /// <summary>
    /// The voice-activity detector's answer. Once it has answered at all, it
    /// replaces <see cref="Level"/>; only a speaking answer moves the last voice time.
    /// </summary>
    public void Voice(bool speaking, double t)
    {
        // Set even on a not-speaking answer, so one answer turns off Level for the rest of the
        // slice.
        _voiced = true;
        if (!speaking) return;
        _lastVoice = Math.Max(_lastVoice ?? t, t);
    }

    /// <summary>The recognizer worked on a window ending at <paramref name="t"/>.</summary>
    public void Spoke(double t) => _lastWordEnd = Math.Max(_lastWordEnd ?? t, t);

    private bool _voiced;
    private double? _lastVoice;
    private double? _lastWordEnd;

    public Verdict VerdictAt(double t)
    {
        // Cap wins over everything — a hot mic must not hold the hotkey forever.
        if (t - _start >= _cap) return _words > 0 ? Verdict.Cap : Verdict.GiveUp;

        // Once the voice-activity detector has answered, silence runs from the
        // later of the last voice and the last recognized speech, falling back
        // to the last heard words. Before that, it runs from the last heard words.
        var last = _lastVoice is { } voice && _lastWordEnd is { } spoke
            ? Math.Max(voice, spoke)
            : (_lastVoice ?? _lastWordEnd);
        // When the detector has answered but no voice or recognizer time exists yet, the
        // heard-words time is used.
        var anchor = _voiced ? last ?? _lastSpeech : _lastSpeech;

        // Insert needs words. With words last at 3.0 and insertAfter 2.0, Insert starts at t =
        // 5.0.
        if (_words > 0 && anchor is { } a)
            return t - a >= _insertAfter ? Verdict.Insert : Verdict.Waiting;

        // Reached only with no words, so give-up counts from the start and ignores voice or
        // loudness.
        return t - _start >= _giveUpAfter ? Verdict.GiveUp : Verdict.Waiting;
    }
}
