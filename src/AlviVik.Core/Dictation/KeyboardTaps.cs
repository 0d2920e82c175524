namespace AlviVik.Core.Dictation;

/// <summary>
/// What the hotkey watch sees of the keyboard, turned into the events the
/// double-tap detector acts on.
///
/// <b>Control is tracked as a <i>set</i>, not a flag.</b> The generic VK_CONTROL
/// is folded into VK_LCONTROL; left and right stay apart, so holding both and
/// releasing one doesn't read as a release of Control.
///
/// A Control press or release counts only when no other Control key and no other
/// modifier is held; otherwise it is reported as another key. ⌥ ⌘ ⇧ are
/// tracked too, so a chord such as ⌃⇧ never looks like a plain tap.
///
/// Injected input is ignored.
/// </summary>
public sealed class KeyboardTaps
{
    public const int VkShift = 0x10;
    public const int VkControl = 0x11;
    public const int VkMenu = 0x12;
    public const int VkEscape = 0x1B;
    public const int VkLWin = 0x5B;
    public const int VkRWin = 0x5C;
    public const int VkLShift = 0xA0;
    public const int VkRShift = 0xA1;
    public const int VkLControl = 0xA2;
    public const int VkRControl = 0xA3;
    public const int VkLMenu = 0xA4;
    public const int VkRMenu = 0xA5;

    private readonly HashSet<int> _ctrl = new();
    private readonly HashSet<int> _others = new();

    public bool AnyModifierHeld => _ctrl.Count > 0 || _others.Count > 0;

    public static bool IsCtrl(int vk) => vk == VkControl || vk == VkLControl || vk == VkRControl;

    public static bool IsOtherModifier(int vk) => vk switch
    {
        VkShift or VkMenu or VkLWin or VkRWin
            or VkLShift or VkRShift or VkLMenu or VkRMenu => true,
        _ => false
    };

    /// <param name="time">Seconds, monotonic.</param>
    public ModifierEvent? Key(int vk, bool down, double time, bool injected = false)
    {
        if (injected) return null;

        // Folding the generic code means a generic down and a left-specific up, or the reverse,
        // pair as one entry.
        var code = vk == VkControl ? VkLControl : vk;

        if (IsCtrl(code))
        {
            if (down)
            {
                var wasUp = _ctrl.Count == 0;
                // Add fails for a key already down, so held-key repeats give no event and neither
                // restart nor break the gesture.
                if (!_ctrl.Add(code)) return null; // auto-repeat
                // A second Control, or any other modifier already held, turns
                // this down into "not a plain tap".
                return wasUp && _others.Count == 0
                    ? ModifierEvent.CtrlDown(time)
                    : ModifierEvent.OtherKey(time);
            }

            // A release of a Control never seen down, such as one pressed before a Reset, can't
            // complete a tap.
            if (!_ctrl.Remove(code)) return ModifierEvent.OtherKey(time);
            return _ctrl.Count == 0 && _others.Count == 0
                ? ModifierEvent.CtrlUp(time)
                : ModifierEvent.OtherKey(time);
        }

        if (IsOtherModifier(code))
        {
            // Another modifier together with Control is a chord, not a tap.
            if (down)
            {
                // Repeats of a modifier already held give no event.
                return _others.Add(code) ? ModifierEvent.OtherKey(time) : null;
            }
            // Any modifier release breaks the gesture, even one whose down was never seen.
            _others.Remove(code);
            return ModifierEvent.OtherKey(time);
        }

        // Any other key breaks a tap when pressed; its release says nothing.
        return down ? ModifierEvent.OtherKey(time) : null;
    }

    public static ModifierEvent? MouseDown(double time, bool injected = false) =>
        injected ? null : ModifierEvent.OtherKey(time);

    /// <summary>
    /// After this, releases of keys held before the call read as other keys.
    /// </summary>
    public void Reset()
    {
        _ctrl.Clear();
        _others.Clear();
    }
}
