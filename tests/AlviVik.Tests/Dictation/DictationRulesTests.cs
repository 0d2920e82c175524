/*
 * Exercises the plain rules under dictation: KeyboardTaps feeding DoubleTapDetector for the Ctrl
 * double tap, EscapePolicy for the cancel key, SilenceGate for when listening ends, and
 * ClipboardSwap for putting the user's clipboard back after a paste.
 */
using AlviVik.Core.Dictation;

namespace AlviVik.Tests.Dictation;

/// <summary>The rules beneath dictation: the gesture, the cancel key, the pause and the clipboard.</summary>
public class DictationRulesTests
{
    [Theory]
    [InlineData("c0 c.1 c.2 c.3", true)]      // two short taps
    [InlineData("c0 c.5 c.6 c.7", false)]     // the first press held too long
    [InlineData("c0 c.1 x.15 c.2 c.3", false)] // a key between the taps, as in Ctrl+C
    [InlineData("c0 c.1 c.6 c.7", false)]     // too long a gap
    public void Two_quick_plain_taps_of_Ctrl_fire_once_on_the_second_lift(string keys, bool fires)
    {
        var (taps, detector, fired) = (new KeyboardTaps(), new DoubleTapDetector(), 0);
        var down = false;
        // Each token is a key letter and a time in seconds: "c" toggles left Ctrl between down and
        // up, and "x" presses the key 0x43.
        foreach (var key in keys.Split(' '))
        {
            // key[1..] drops the letter, so "c.15" parses as 0.15.
            var time = double.Parse(key[1..], System.Globalization.CultureInfo.InvariantCulture);
            // down = !down makes the first "c" a press, the second a release, and so on.
            var e = key[0] == 'c' ? taps.Key(KeyboardTaps.VkLControl, down = !down, time) : taps.Key(0x43, true, time);
            // Key may return no event; only events go to the detector.
            if (e is { } ev && detector.Handle(ev))
                fired++;
        }

        // A double tap must fire exactly once; the rejected rows fire zero times.
        Assert.Equal(fires ? 1 : 0, fired);
    }

    [Fact]
    public void Escape_cancels_only_a_dictation_and_only_bare_and_its_release_goes_with_it()
    {
        var policy = new EscapePolicy();

        // The first two calls are presses that cancel nothing: no dictation, then modifiers held.
        Assert.Equal((false, false), policy.Handle(KeyboardTaps.VkEscape, true, false, dictating: false));
        Assert.Equal((false, false), policy.Handle(KeyboardTaps.VkEscape, true, modifiersHeld: true, dictating: true));
        // A bare press during dictation gives (true, true). The release that follows gives (true,
        // false) even with modifiers held and no dictation, and the release after that gives
        // (false, false), because only one release goes with a cancel.
        Assert.Equal((true, true), policy.Handle(KeyboardTaps.VkEscape, true, false, true));
        Assert.Equal((true, false), policy.Handle(KeyboardTaps.VkEscape, false, modifiersHeld: true, dictating: false));
        Assert.Equal((false, false), policy.Handle(KeyboardTaps.VkEscape, false, false, true));
    }

    [Fact]
    public void Words_then_two_seconds_of_silence_insert_no_words_give_up_and_the_cap_ends_a_long_one()
    {
        var words = new SilenceGate(start: 0);
        words.Heard(2, 1.0);
        Assert.Equal(SilenceGate.Verdict.Waiting, words.VerdictAt(2.9));
        // Insert comes at 3.0 and not at 2.9, two seconds after the 1.0 passed as Heard's second
        // value.
        Assert.Equal(SilenceGate.Verdict.Insert, words.VerdictAt(3.0));

        Assert.Equal(SilenceGate.Verdict.Waiting, new SilenceGate(0).VerdictAt(4.9));
        // With nothing heard, it waits until 4.9 and gives up at 5.0, five seconds after the start
        // of 0.
        Assert.Equal(SilenceGate.Verdict.GiveUp, new SilenceGate(0).VerdictAt(5.0));

        var talker = new SilenceGate(0);
        talker.Heard(1, 1);
        talker.Level(0.5f, 119.5);
        // The level at 119.5 keeps the silence from ending it, so at 120 the cap decides.
        Assert.Equal(SilenceGate.Verdict.Cap, talker.VerdictAt(120));
    }

    [Fact]
    public void The_clipboard_is_put_back_after_the_paste_unless_the_user_copied_meanwhile()
    {
        var clipboard = new Clipboard([new ClipboardFormat(ClipboardFormats.UnicodeText, null, "before"u8.ToArray())]);

        var pending = ClipboardSwap.Put("dictated", clipboard);
        Assert.Equal("dictated", clipboard.Text);
        // Restore succeeds because nothing has replaced the clipboard since Put.
        Assert.True(ClipboardSwap.Restore(pending, clipboard));
        Assert.Equal("before", clipboard.Text);

        pending = ClipboardSwap.Put("dictated again", clipboard);
        // The user's write moves Sequence past the value Put saw, so Restore refuses and leaves
        // the user's text.
        clipboard.WriteText("copied by the user");
        Assert.False(ClipboardSwap.Restore(pending, clipboard));
        Assert.Equal("copied by the user", clipboard.Text);
    }

    private sealed class Clipboard(IReadOnlyList<ClipboardFormat> formats) : IClipboardAccess
    {
        private IReadOnlyList<ClipboardFormat> _formats = formats;

        /// <summary>
        /// Each Replace, including each WriteText, raises this by one, which is what Restore
        /// compares.
        /// </summary>
        public long Sequence { get; private set; }

        /// <summary>
        /// Reads the first format as UTF-8, the encoding this double writes with.
        /// </summary>
        public string Text => System.Text.Encoding.UTF8.GetString(_formats[0].Data);

        public IReadOnlyList<ClipboardFormat> Read() => _formats;

        public long WriteText(string text)
        {
            Replace([new ClipboardFormat(ClipboardFormats.UnicodeText, null, System.Text.Encoding.UTF8.GetBytes(text))]);
            return Sequence;
        }

        public void Replace(IReadOnlyList<ClipboardFormat> formats) => (_formats, Sequence) = (formats, Sequence + 1);
    }
}
