using System;
using System.Linq;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Threading;
using AlviVik.Core.Dictation;
using AlviVik.Ui.ViewModels;

namespace AlviVik.Ui.Views;

/// <summary>The floating capsule beside the caret — a single borderless, always-on-top,
/// click-through window reused for every dictation state, faded in and out through its opacity
/// and placed within the working area of the anchor's own screen.</summary>
public partial class DictationPill : Window
{
    /// <summary>One per pill — the capsule's bindings re-evaluate when the same instance's
    /// <see cref="DictationPillViewModel.State"/> changes, rather than rebuilding
    /// the whole window between states.</summary>
    public DictationPillViewModel Model { get; } = new();

    public DictationPill()
    {
        InitializeComponent();
        _fade = Transitions; // captured once in XAML and reused; the Animate toggle swaps it out
        DataContext = Model;
        // Start at zero and don't become visible until ShowNear's first call settles the size
        // AND the window's position (see that method) — otherwise the first show fades in at
        // whatever Avalonia's initial placeholder position is, then visibly jumps.
        Opacity = 0;
        SizeChanged += (_, _) => Place();
    }

    /// <summary>When off, the pill snaps in and out instead of fading.</summary>
    public bool Animate { get; set; } = true;

    /// <summary>Runs exactly once — on the first <see cref="ShowNear"/> — before the window actually
    /// appears.</summary>
    public Action<DictationPill>? BeforeFirstShow { get; set; }

    private bool _everShown;

    /// <summary>Shows the pill, positioned near <paramref name="anchor"/>, updating the displayed
    /// state first. Re-showing an already-visible pill only updates and re-places it.</summary>
    public void ShowNear(PillState state, Anchor anchor)
    {
        // Bumping the token voids any hide still pending from FadeOut, so re-showing within the
        // fade window is not hidden 150 ms later.
        _hideToken++;
        _anchor = anchor;
        Model.State = state;
        // Transitions must be chosen before the opacity change so that the Animate setting governs
        // this fade.
        Transitions = Animate ? _fade : null;
        if (!_everShown)
        {
            _everShown = true;
            BeforeFirstShow?.Invoke(this);
        }
        if (!_shown)
        {
            _shown = true;
            Show();
        }
        Place();
        Opacity = 1;
    }

    /// <summary>Updates the displayed state in place (pill already showing) and re-lays the
    /// capsule out, since a shorter/longer label changes the window's natural width.</summary>
    public void Update(PillState state)
    {
        Model.State = state;
        if (_shown)
        {
            Place();
        }
    }

    public bool IsShown => _shown;

    public void FadeOut()
    {
        if (!_shown)
        {
            return;
        }

        // Cleared before the fade starts, so Update stops re-placing and a ShowNear during the
        // fade goes through Show again.
        _shown = false;
        var token = ++_hideToken;
        Transitions = Animate ? _fade : null;
        Opacity = 0;
        if (!Animate)
        {
            Hide();
            return;
        }
        // The 150 ms delay lets the opacity fade play out before the window is actually hidden.
        DispatcherTimer.RunOnce(() =>
        {
            // Hides only if no ShowNear or FadeOut has run since this timer was armed.
            if (token == _hideToken && !_shown)
            {
                Hide();
            }
        }, TimeSpan.FromMilliseconds(150));
    }

    private bool _shown;
    private Anchor? _anchor;
    private int _hideToken;
    private readonly Transitions _fade;

    /// <summary>Places the pill (see <see cref="PillPlacement"/>) relative to
    /// <see cref="_anchor"/>, within the working areas of the screens. No-op before there is an
    /// anchor, before the platform reports any screens, or before the window has a size.</summary>
    private void Place()
    {
        if (_anchor is not { } anchor || Screens is not { } screens)
        {
            return;
        }
        var all = screens.All;
        if (all.Count == 0)
        {
            return;
        }
        var rects = all.Select(s => new ScreenRect(
            s.WorkingArea.X, s.WorkingArea.Y, s.WorkingArea.Width, s.WorkingArea.Height)).ToList();
        // The primary monitor's rect goes to index 0.
        var primaryScreen = all.FirstOrDefault(s => s.IsPrimary);
        if (primaryScreen != null)
        {
            // Swapping puts the primary rect at index 0 and leaves the others in the order of
            // Screens.All.
            var primaryIndex = all.ToList().IndexOf(primaryScreen);
            if (primaryIndex > 0)
            {
                var primaryRect = rects[primaryIndex];
                rects[primaryIndex] = rects[0];
                rects[0] = primaryRect;
            }
        }
        // The anchor's midpoint picks its screen, falling back to the primary screen and then to
        // the first one.
        var screen = all.FirstOrDefault(s => s.WorkingArea.Contains(new PixelPoint(
                       (int)anchor.Rect.MidX, (int)anchor.Rect.MidY))) ??
                     primaryScreen ?? all[0];

        // ClientSize is in logical px; the screen rects are in device px, so the pill's size is
        // scaled by the anchor screen's scaling before the placement math.
        var scaling = screen.Scaling > 0 ? screen.Scaling : 1;
        var clientSize = ClientSize;
        // Before layout, ClientSize can be zero; the SizeChanged handler calls Place again once a
        // size exists.
        if (clientSize.Width <= 0 || clientSize.Height <= 0)
        {
            return;
        }
        var (x, y) = PillPlacement.Origin(
            clientSize.Width * scaling, clientSize.Height * scaling,
            anchor, rects, scaling);

        // Rounded to whole device pixels, for example 100.6 becomes 101.
        Position = new PixelPoint((int)Math.Round(x), (int)Math.Round(y));
    }
}
