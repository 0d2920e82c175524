namespace AlviVik.Core.Dictation;

/// <summary>
/// Escape is dictation's cancel, so it is swallowed while dictating, but only
/// when no modifier is held: cancel is a bare key.
///
/// <b>Returns whether to swallow the event, and whether to cancel.</b>
/// It also owns the pairing: once it swallows a down it swallows that key's up,
/// whatever the modifiers have done in between, so the tail of a swallowed key
/// never reaches apps with nothing to pair with.
/// </summary>
public sealed class EscapePolicy
{
    private bool _swallowedDown;

    public static bool Consume(int vk, bool modifiersHeld, bool dictating) =>
        dictating && vk == KeyboardTaps.VkEscape && !modifiersHeld;

    public (bool Swallow, bool Cancel) Handle(int vk, bool down, bool modifiersHeld, bool dictating)
    {
        if (vk != KeyboardTaps.VkEscape) return (false, false);

        if (down)
        {
            // A down while one is already swallowed is swallowed again, but it does not cancel a
            // second time.
            if (_swallowedDown) return (true, false);
            if (!Consume(vk, modifiersHeld, dictating)) return (false, false);
            _swallowedDown = true;
            return (true, true);
        }

        // An up is swallowed only when its down was, whatever the modifiers or dictation state are
        // at release.
        if (!_swallowedDown) return (false, false);
        _swallowedDown = false;
        return (true, false);
    }
}
