using Avalonia.Threading;
using AlviVik.Core.Dictation;
using AlviVik.Platform.Dictation;
using AlviVik.Ui.ViewModels;
using AlviVik.Ui.Views;

namespace AlviVik.App.Dictation;

/// <summary>
/// The pill as a window. Created the first time it is needed; showing,
/// updating and hiding are dispatched to the UI thread, so the controller can
/// call in from any thread.
/// </summary>
internal sealed class AvaloniaPill : IDictationPill
{
    private DictationPill? _window;

    public nint Handle
    {
        get
        {
            // Creates the window if there is none. This getter is not dispatched, so it belongs on
            // the UI thread, where the clipboard paste reads it. It is 0 when there is no platform
            // handle.
            return Window().TryGetPlatformHandle()?.Handle ?? 0;
        }
    }

    public void Show(PillState state, Anchor anchor)
    {
        Dispatcher.UIThread.Post(() => Window().ShowNear(state, anchor));
    }

    public void Update(PillState state)
    {
        Dispatcher.UIThread.Post(() => Window().Update(state));
    }

    public void Hide()
    {
        // Hide never creates the window: with nothing shown there is nothing to fade.
        Dispatcher.UIThread.Post(() => _window?.FadeOut());
    }

    private DictationPill Window()
    {
        // The unlocked lazy creation relies on every caller running on the UI thread.
        if (_window is not null) return _window;

        _window = new DictationPill
        {
            Animate = DictationInput.AnimationsOn(),
            BeforeFirstShow = w =>
            {
                // Make the window non-activating before it is first shown.
                DictationInput.MakeNonActivating(w.TryGetPlatformHandle()?.Handle ?? 0);
            },
        };
        return _window;
    }
}
