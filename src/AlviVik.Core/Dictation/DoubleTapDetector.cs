namespace AlviVik.Core.Dictation;

/// <summary>
/// The abstract shape of the gesture: events in, fires out. No keys and no timer.
/// It goes <see cref="State.Idle"/> → <see cref="State.FirstDown"/> → <see cref="State.FirstUp"/>
/// → <see cref="State.SecondDown"/> and fires on the second lift. Each press must be
/// shorter than the press limit, and the gap between the taps shorter than the gap limit.
/// </summary>
public sealed class DoubleTapDetector
{
    private enum State { Idle, FirstDown, FirstUp, SecondDown }

    private readonly double _maxPress, _maxGap;
    private State _state = State.Idle;
    /// <summary>
    /// Time of the last transition: the press while a key is down, the lift while in FirstUp.
    /// </summary>
    private double _at;

    public DoubleTapDetector(double maxPress = 0.35, double maxGap = 0.35)
    {
        _maxPress = maxPress;
        _maxGap = maxGap;
    }

    /// <summary>
    /// True exactly once per completed double tap.
    ///
    /// Any other key resets the gesture, so ⌃C's C doesn't make ⌃ a tap. A Control
    /// press that doesn't fit the gesture starts it over from that press.
    /// </summary>
    public bool Handle(ModifierEvent e)
    {
        if (e.Kind == ModifierEventKind.OtherKey)
        {
            _state = State.Idle;
            return false;
        }

        switch (_state)
        {
            case State.Idle:
                if (e.Kind != ModifierEventKind.CtrlDown) { _state = State.Idle; return false; }
                _state = State.FirstDown;
                _at = e.Time;
                return false;

            case State.FirstDown:
                if (e.Kind != ModifierEventKind.CtrlUp) break;
                // A press lasting the limit or longer is a hold, so with 0.35 a press of exactly
                // 0.35s is rejected.
                if (e.Time - _at >= _maxPress) { _state = State.Idle; return false; }
                _state = State.FirstUp;
                _at = e.Time;
                return false;

            case State.FirstUp:
                if (e.Kind != ModifierEventKind.CtrlDown) { _state = State.Idle; return false; }
                // A second press after too long a gap is not dropped; it becomes the first press
                // of a new gesture.
                _state = e.Time - _at < _maxGap ? State.SecondDown : State.FirstDown;
                _at = e.Time;
                return false;

            case State.SecondDown:
                if (e.Kind != ModifierEventKind.CtrlUp) break;
                _state = State.Idle;
                // Either way the gesture ends here; it fires only if the second press was short.
                return e.Time - _at < _maxPress;
        }

        // Only a repeated CtrlDown reaches here, because OtherKey returned earlier; it restarts
        // the gesture from that press.
        if (e.Kind == ModifierEventKind.CtrlDown)
        {
            _state = State.FirstDown;
            _at = e.Time;
        }
        else
        {
            _state = State.Idle;
        }
        return false;
    }
}
