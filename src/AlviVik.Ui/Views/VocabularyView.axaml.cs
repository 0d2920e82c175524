/*
 * Code-behind for the vocabulary view that turns Enter and Escape presses in two text boxes into
 * view-model actions, and answers two view-model events by moving focus or scrolling a row into
 * view. Event subscriptions follow DataContext changes. Focus and scroll work is posted to the UI
 * dispatcher rather than run inline.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using AlviVik.Ui.ViewModels;

namespace AlviVik.Ui.Views;

public partial class VocabularyView : UserControl
{
    private VocabularyViewModel? _model;

    public VocabularyView()
    {
        InitializeComponent();
        InputBox.KeyDown += OnKey;
        WrittenBox.KeyDown += OnKey;
        // Unhooking the old model first stops it from driving this view, and reassigning the same
        // model still leaves a single handler.
        DataContextChanged += (_, _) =>
        {
            if (_model != null)
            {
                _model.FocusWrittenRequested -= FocusWritten;
                _model.HighlightRequested -= ScrollTo;
            }
            _model = DataContext as VocabularyViewModel;
            if (_model != null)
            {
                _model.FocusWrittenRequested += FocusWritten;
                _model.HighlightRequested += ScrollTo;
            }
        };
    }

    private void OnKey(object? sender, KeyEventArgs e)
    {
        if (_model == null) return;
        switch (e.Key)
        {
            case Key.Enter:
                // Ctrl+Enter starts replacing only from InputBox. Any Enter in WrittenBox adds and
                // returns focus to InputBox unless replacing. Plain Enter in InputBox submits.
                if (e.KeyModifiers.HasFlag(KeyModifiers.Control) && sender == InputBox)
                {
                    _model.StartReplacingCommand.Execute(null);
                    e.Handled = true;
                }
                else if (sender == WrittenBox)
                {
                    _model.AddCommand.Execute(null);
                    if (!_model.IsReplacing) InputBox.Focus();
                    e.Handled = true;
                }
                else
                {
                    _model.Submit();
                    e.Handled = true;
                }
                break;
            case Key.Escape:
                // Escape stays unhandled when not replacing, so it can bubble further.
                if (_model.IsReplacing)
                {
                    _model.CancelReplacingCommand.Execute(null);
                    InputBox.Focus();
                    e.Handled = true;
                }
                break;
        }
    }

    private void FocusWritten()
    {
        // Posting lets the current event finish before focus moves.
        Dispatcher.UIThread.Post(() => WrittenBox.Focus(), DispatcherPriority.Input);
    }

    private void ScrollTo(VocabularyRowItem row)
    {
        Dispatcher.UIThread.Post(() =>
        {
            // The row may be gone by the time this runs; -1 ends the callback.
            var index = _model?.Rows.IndexOf(row) ?? -1;
            if (index < 0) return;
            if (RowsScroll.Content is not ItemsControl items) return;
            // The container may be null, in which case nothing scrolls.
            items.ContainerFromIndex(index)?.BringIntoView();
        }, DispatcherPriority.Background);
    }
}
