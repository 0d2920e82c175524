using Avalonia.Controls;
using AlviVik.Ui.ViewModels;

namespace AlviVik.Ui.Views;

/// <summary>
/// The notch: the window with the four pages. Closing it only collapses it (the app goes on in
/// the tray); it really closes once <see cref="AllowClose"/> is set, at quit or an update's restart.
/// </summary>
public partial class MainWindow : Window
{
    private MainViewModel? _model;

    public MainWindow()
    {
        InitializeComponent();
        // Leaves the old model first, so a replaced DataContext no longer drives this window.
        DataContextChanged += (_, _) =>
        {
            if (_model is not null)
            {
                _model.NotchChanged -= OnNotchChanged;
            }
            _model = DataContext as MainViewModel;
            if (_model is not null)
            {
                _model.NotchChanged += OnNotchChanged;
            }
        };
    }

    /// <summary>Set before the app shuts down, so the close is no longer turned into a collapse.</summary>
    public bool AllowClose { get; set; }

    protected override void OnOpened(EventArgs e)
    {
        base.OnOpened(e);
        // The window shows at start: the model is told it is expanded, so the tray toggles it closed.
        _model?.Expand();
    }

    protected override void OnClosing(WindowClosingEventArgs e)
    {
        if (!AllowClose)
        {
            // The close is cancelled and the window collapses instead. The app goes on in the
            // tray.
            e.Cancel = true;
            _model?.Collapse();
        }
        // Base runs in both cases, so Closing subscribers see the cancel flag.
        base.OnClosing(e);
    }

    // Collapsed or hidden from the tray, the notch goes away; expanded, it comes back to the front.
    private void OnNotchChanged()
    {
        // Shown only when the notch is both expanded and shown. Any other combination hides the
        // window.
        if (_model is { IsExpanded: true, NotchShown: true })
        {
            Show();
            Activate();
        }
        else
        {
            Hide();
        }
    }
}
