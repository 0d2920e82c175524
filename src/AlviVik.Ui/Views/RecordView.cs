/*
 * Renders a live transcript as inlines in a text control: runs that carry a speaker block become
 * coloured pill controls on their own line, and other runs become plain or pending-coloured text.
 * Redraw rebuilds everything from the view model's LiveRuns, recording each run's character offset
 * and pill so that RunBounds and LabelUnder can hit-test them later. It is driven by the model's
 * TranscriptChanged and LiveEditsClosed events, which are rewired whenever DataContext changes. A
 * left click released on a pill opens a flyout whose steps replace its content in place and call
 * back into the model to rename a speaker or move a line.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using AlviVik.Core.Transcript;
using AlviVik.Ui.Services;
using AlviVik.Ui.ViewModels;

namespace AlviVik.Ui.Views;

public partial class RecordView : UserControl
{
    /// <summary>
    /// One shared hand cursor, reused by every pill and by the transcript; OnTranscriptMoved
    /// compares against this exact reference to tell whether it swapped the cursor itself.
    /// </summary>
    static readonly Cursor Hand = new(StandardCursorType.Hand);

    RecordViewModel? _model;
    Flyout? _flyout;
    /// <summary>
    /// The transcript's cursor from before it was switched to the hand, restored when the pointer
    /// leaves a label.
    /// </summary>
    Cursor? _textCursor;

    // each recognized run's pill and where it starts, for placing the flyout and hit-testing
    int[] _runStarts = [];
    /// <summary>
    /// Keyed by run index; only runs with a Block get an entry, so a missing key means the run is
    /// plain text.
    /// </summary>
    Dictionary<int, Border> _pills = new();

    public RecordView()
    {
        InitializeComponent();
        DataContextChanged += (_, _) =>
        {
            // Unhooking the previous model first stops a model that is no longer bound from still
            // redrawing this view.
            if (_model is not null)
            {
                _model.TranscriptChanged -= Redraw;
                _model.LiveEditsClosed -= OnLiveEditsClosed;
            }
            _model = DataContext as RecordViewModel;
            if (_model is not null)
            {
                _model.TranscriptChanged += Redraw;
                _model.LiveEditsClosed += OnLiveEditsClosed;
            }
            // Any open flyout holds a menu from the old model, so it is closed before the redraw.
            CloseSpeakerMenu();
            Redraw();
        };
        // after the native context menu, which would select a word as it opens
        LiveTranscript.AddHandler(
            PointerReleasedEvent, OnTranscriptReleased, RoutingStrategies.Bubble, handledEventsToo: true);
        // Registered with handledEventsToo so the cursor still updates when the text control has
        // already handled the move.
        LiveTranscript.AddHandler(
            PointerMovedEvent, OnTranscriptMoved, RoutingStrategies.Bubble, handledEventsToo: true);
    }

    /// <summary>The flyout the record view opens.</summary>
    public Flyout SpeakerFlyout => _flyout!;

    void Redraw()
    {
        // Model events may be raised off the UI thread; posting re-enters this method on the UI
        // thread before any control is touched.
        if (!Dispatcher.UIThread.CheckAccess())
        {
            Dispatcher.UIThread.Post(Redraw);
            return;
        }
        // A 24-pixel tolerance counts near-bottom as bottom, e.g. an offset of 980 against a
        // maximum of 1000 still follows new text.
        var wasAtBottom = TranscriptScroll.Offset.Y >= TranscriptScroll.ScrollBarMaximum.Y - 24;

        var inlines = new InlineCollection();
        // Sized to the run count, and empty without a model, so RunBounds rejects every index in
        // that case.
        var runStarts = new int[_model?.LiveRuns.Count ?? 0];
        var pills = new Dictionary<int, Border>();

        if (_model is not null)
        {
            var onSurface = this.FindResource("InkPrimary") as IBrush;
            var pendingInk = this.FindResource("InkTertiary") as IBrush;
            var recording = _model.Phase == RecorderPhase.Recording;
            // the same numbering the editor shows, so the name on a pill is the name its line got
            var numbers = LiveSpeakerMenu.Numbers(_model.LiveRuns);
            // Character position in the text layout. A pill takes two positions, its container
            // plus the newline, so runs "Hi " (plain), a block, then "ok" start at 0, 3 and 5.
            var offset = 0;

            for (var index = 0; index < _model.LiveRuns.Count; index++)
            {
                var run = _model.LiveRuns[index];
                runStarts[index] = offset;
                if (run.Block is { } block)
                {
                    // A slot with no entry in the numbering falls back to speaker 1.
                    var number = numbers.TryGetValue(block.Slot, out var found) ? found : 1;
                    var pill = Pill(
                        Title(run.Text, number), Palette.Speaker(number), pending: run.Pending, linked: recording);
                    pills[index] = pill;
                    inlines.Add(new InlineUIContainer(pill) { BaselineAlignment = BaselineAlignment.Center });
                    // The newline sets the pill on its own line above the speaker's text.
                    inlines.Add(new Run("\n"));
                    offset += 2;
                }
                else
                {
                    offset += run.Text.Length;
                    inlines.Add(new Run(run.Text) { Foreground = run.Pending ? pendingInk : onSurface });
                }
            }
        }

        // Both tables are swapped in only after the build, so hit-testing never pairs new starts
        // with old pills.
        _runStarts = runStarts;
        _pills = pills;
        LiveTranscript.Inlines = inlines;
        // Scrolling is deferred to Background priority so the new inlines are laid out first, and
        // it happens only when the view was already at the bottom.
        if (wasAtBottom)
            Dispatcher.UIThread.Post(() => TranscriptScroll.ScrollToEnd(), DispatcherPriority.Background);
    }

    /// <summary>
    /// A speaker's line: the name in its own colour over its colour's faint wash.
    /// </summary>
    static Border Pill(string title, Color accent, bool pending, bool linked) =>
        new()
        {
            CornerRadius = new CornerRadius(10),
            Padding = new Thickness(9, 2),
            Margin = new Thickness(0, 0, 0, 2),
            Background = new SolidColorBrush(pending
                ? Color.FromArgb(20, accent.R, accent.G, accent.B) : Palette.Wash(accent)),
            Cursor = linked ? Hand : null,
            Child = new TextBlock
            {
                Text = title,
                FontSize = 12.5,
                FontWeight = FontWeight.SemiBold,
                Foreground = new SolidColorBrush(pending
                    ? Color.FromArgb(140, accent.R, accent.G, accent.B) : accent),
            },
        };

    // A pill's title from the speaker's own label: brackets dropped, a default name capitalized
    internal static string Title(string label, int number)
    {
        // For example "[speaker 2]" with number 2 becomes "Speaker 2", and "[host]" becomes
        // "host"; "speaker 3" with number 2 is left lowercase because only the matching default is
        // capitalized.
        var name = label.Trim();
        if (name.StartsWith('['))
            name = name[1..];
        if (name.EndsWith(']'))
            name = name[..^1];
        return name == $"speaker {number}" ? $"Speaker {number}" : name;
    }

    // The speaker label the pointer is over, if any
    int LabelUnder(PointerEventArgs e)
    {
        // -1 means no label is under the pointer.
        if (_model is null)
            return -1;
        var point = e.GetPosition(LiveTranscript);
        foreach (var (index, _) in _pills)
        {
            // Skips pills whose index the current run list no longer reaches.
            if (index >= _model.LiveRuns.Count)
                continue;
            if (RunBounds(index) is { } bounds && bounds.Contains(point))
                return index;
        }
        return -1;
    }

    /// <summary>The transcript's space of a run's rendering — a pill's own rectangle, or its text's.</summary>
    public Rect? RunBounds(int runIndex)
    {
        // _runStarts was built in the same pass as the pills, so its length bounds every valid
        // index.
        if (_model is null || runIndex < 0 || runIndex >= _runStarts.Length)
            return null;
        if (_pills.TryGetValue(runIndex, out var pill))
        {
            // A pill's box is its own bounds moved into the transcript's coordinates, or null when
            // no translation between the two exists.
            return pill.TranslatePoint(default, LiveTranscript) is { } origin
                ? new Rect(origin, pill.Bounds.Size) : null;
        }
        var length = _model.LiveRuns[runIndex].Text.Length;
        // For a text run only the first hit-test rectangle is returned, so a run that wraps
        // reports just its first line.
        var rects = LiveTranscript.TextLayout.HitTestTextRange(_runStarts[runIndex], length).ToList();
        return rects.Count > 0 ? rects[0] : null;
    }

    // The pill signals editability, and releasing a click on it opens the speaker menu

    void OnTranscriptMoved(object? sender, PointerEventArgs e)
    {
        // The hand appears only while recording and over a label, matching the cursor the pills
        // get in Redraw.
        var linked = _model?.Phase == RecorderPhase.Recording && LabelUnder(e) >= 0;
        if (linked && LiveTranscript.Cursor != Hand)
        {
            // The cursor is saved only on the switch into the hand, so the hand is never stored as
            // the text cursor.
            _textCursor = LiveTranscript.Cursor;
            LiveTranscript.Cursor = Hand;
        }
        else if (!linked && LiveTranscript.Cursor == Hand)
        {
            LiveTranscript.Cursor = _textCursor;
        }
    }

    void OnTranscriptReleased(object? sender, PointerReleasedEventArgs e)
    {
        // A drag that selected text leaves SelectionStart and SelectionEnd apart, and that release
        // is ignored.
        if (e.InitialPressMouseButton != MouseButton.Left || _model is null
            || LiveTranscript.SelectionStart != LiveTranscript.SelectionEnd)
            return; // a selection either way, not a click
        // When MenuFor gives null nothing opens and the event stays unhandled.
        if (LabelUnder(e) is var index and >= 0 && _model.MenuFor(index) is { } menu)
        {
            e.Handled = true;
            OpenSpeakerMenu(menu);
        }
    }

    // The speaker menu — a two-step flyout: renaming the speaker through a name box, and
    // moving the line to another speaker.

    void OpenSpeakerMenu(LiveSpeakerMenu menu)
    {
        // Closes any existing flyout so only the newest one stays open.
        CloseSpeakerMenu();
        _model!.SuggestionsAsync(menu); // computed ahead, so the name box is filled when it appears
        _flyout = new Flyout { Placement = PlacementMode.BottomEdgeAlignedLeft, Content = MenuStep(menu) };
        // Shown at the pointer rather than at a fixed spot on the transcript.
        _flyout.ShowAt(LiveTranscript, true);
    }

    void CloseSpeakerMenu() => _flyout?.Hide();

    void OnLiveEditsClosed()
    {
        CloseSpeakerMenu();
        Redraw();
    }

    /// <summary>
    /// Swapping content keeps the same flyout open in place between steps; once there is no flyout
    /// this does nothing.
    /// </summary>
    void Step(Control content)
    {
        if (_flyout is not null)
            _flyout.Content = content;
    }

    /// <summary>
    /// The first step — what the line is and what can be done with it.
    /// </summary>
    Control MenuStep(LiveSpeakerMenu menu)
    {
        // An unnamed speaker is headed with the placeholder instead.
        var card = Card(menu.Name ?? menu.Placeholder);
        // Clearing is offered only when the speaker already has a name.
        card.Children.Add(Row(menu.NameTitle, () => Step(NameStep(
            menu.NameHeading, menu.Placeholder, menu.InitialName, menu, menu.Name is not null,
            name => { _model?.NameSpeaker(menu, name); }))));
        if (menu.OffersMove)
            card.Children.Add(Row("Change this line's speaker…", () => Step(MoveStep(menu))));
        return card;
    }

    /// <summary>Which speaker the line belongs to — itself, the rest, or a new one.</summary>
    Control MoveStep(LiveSpeakerMenu menu)
    {
        var card = Card("Change this line's speaker");
        foreach (var speaker in menu.Speakers)
        {
            var item = Row(speaker.Title,
                () => { CloseSpeakerMenu(); _model?.MoveLine(menu, new LiveSpeakerOverrides.Target.Slot(speaker.Slot)); });
            // The line's current speaker is shown but disabled, since moving there would change
            // nothing.
            item.IsEnabled = !speaker.Current; // its own line already
            if (speaker.Current)
                ToolTip.SetTip(item, "This line's speaker");
            card.Children.Add(item);
        }
        card.Children.Add(new Separator { Margin = new Thickness(0, 2) });
        card.Children.Add(Row("New speaker…", () => Step(NameStep(
            "New speaker", "Name", "", menu, clearable: false,
            save: name =>
            {
                // Empty or whitespace-only names are ignored, and the flyout stays on this step.
                var trimmed = name.Trim();
                if (trimmed.Length > 0)
                    _model?.MoveLine(menu, new LiveSpeakerOverrides.Target.New(trimmed));
            }))));
        return card;
    }

    /// <summary>
    /// The name box with its suggestions and buttons, shared by renaming and moving.
    /// </summary>
    Control NameStep(string heading, string placeholder, string initial, LiveSpeakerMenu menu,
        bool clearable, System.Action<string> save)
    {
        var card = Card(heading);
        var box = new TextBox { Text = initial, Watermark = placeholder, MinWidth = 220, AcceptsReturn = false };
        // Escape closes without saving; Enter saves the box's text, with null treated as empty.
        box.KeyDown += (_, args) =>
        {
            if (args.Key == Key.Escape)
            {
                CloseSpeakerMenu();
                args.Handled = true;
            }
            else if (args.Key == Key.Enter)
            {
                save(box.Text ?? "");
                args.Handled = true;
            }
        };
        card.Children.Add(box);

        var suggestions = new StackPanel { Spacing = 4 };
        card.Children.Add(suggestions);
        // Not awaited: the suggestion buttons appear whenever the model returns, and clicking one
        // goes through the same save as Done.
        FillSuggestions(menu, suggestions, name => save(name));

        var buttons = new StackPanel
        {
            Orientation = Orientation.Horizontal, Spacing = 8, HorizontalAlignment = HorizontalAlignment.Right,
        };
        if (clearable)
        {
            var clear = new Button { Content = "Clear name", Classes = { "quiet" }, MinHeight = 30, Padding = new Thickness(14, 4) };
            // Saves an empty string; the rename callback passes it to NameSpeaker, while the
            // new-speaker callback never offers this button.
            clear.Click += (_, _) => save("");
            buttons.Children.Add(clear);
        }
        var done = new Button { Content = "Done", Classes = { "primary" }, MinHeight = 30, Padding = new Thickness(16, 4) };
        done.Click += (_, _) => save(box.Text ?? "");
        buttons.Children.Add(done);
        card.Children.Add(buttons);

        // focus once the flyout has shown — synchronous focus can target a control still detached
        Dispatcher.UIThread.Post(() => { box.Focus(); box.SelectAll(); }, DispatcherPriority.Input);
        return card;
    }

    /// <summary>Existing-name suggestions, filled in once the model has computed them.</summary>
    async Task FillSuggestions(LiveSpeakerMenu menu, StackPanel into, System.Action<string> save)
    {
        // Without a model no suggestions are shown.
        if (_model is null)
            return;
        var names = await _model.SuggestionsAsync(menu);
        if (names.Count == 0)
            return; // offer none rather than an empty heading above nothing
        into.Children.Add(new TextBlock { Text = "Suggestions", FontSize = 12.5, Classes = { "tertiary" } });
        // At most three suggestions are offered.
        foreach (var name in names.Take(3))
        {
            var button = new Button
            {
                Content = name, Classes = { "quiet" }, HorizontalAlignment = HorizontalAlignment.Stretch,
                MinHeight = 30, Padding = new Thickness(12, 4),
            };
            button.Click += (_, _) => save(name);
            into.Children.Add(button);
        }
    }

    static StackPanel Card(string heading)
    {
        var card = new StackPanel { Spacing = 4, MinWidth = 240 };
        // The heading is trimmed with an ellipsis so a long name cannot widen the card past its
        // content.
        card.Children.Add(new TextBlock
        {
            Text = heading, FontWeight = FontWeight.SemiBold, Classes = { "secondary" },
            Margin = new Thickness(0, 0, 0, 4), TextTrimming = TextTrimming.CharacterEllipsis,
        });
        return card;
    }

    static Button Row(string title, System.Action action)
    {
        var button = new Button
        {
            Content = title, Classes = { "quiet" }, HorizontalAlignment = HorizontalAlignment.Stretch,
            HorizontalContentAlignment = HorizontalAlignment.Left, MinHeight = 30, Padding = new Thickness(12, 4),
        };
        // Every menu row is a left-aligned quiet button that runs its action on click.
        button.Click += (_, _) => action();
        return button;
    }
}
