/*
 * Renders one transcript block and connects its two interactions to the enclosing note's view
 * model, which it finds by walking up to the NoteView ancestor. A chip click opens a name editor
 * whose commit renames that speaker. Each right-click release builds a fresh menu with Copy and,
 * when editing is allowed, a submenu that moves the line to another speaker or a new one. Both
 * name editors come from one flyout builder that hides the flyout before calling the commit
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.VisualTree;
using AlviVik.Core.Transcript;
using AlviVik.Ui.ViewModels;

namespace AlviVik.Ui.Views;

/// <summary>
/// One transcript line: the speaker chip + the line's words.
/// Clicking the chip renames the speaker for every line they spoke; right-
/// clicking a line changes who spoke it (or copies its text). Interaction only
/// — the line itself is never edited.
/// </summary>
public partial class TranscriptBlockView : UserControl
{
	public TranscriptBlockView()
	{
		InitializeComponent();

		// Right-clicks open the block's menu on release, even when the selectable
		// words already handled the press.
		Card.AddHandler(
			InputElement.PointerReleasedEvent,
			OnCardPointerReleased,
			RoutingStrategies.Direct | RoutingStrategies.Bubble,
			handledEventsToo: true);

		// The block's own menu replaces the words' built-in copy flyout.
		Words.ContextFlyout = null;
	}

	/// <summary>The right-click menu last opened — exposed for tests.</summary>
	public ContextMenu? ChangeSpeakerMenu { get; private set; }

	/// <summary>
	/// Block is null when DataContext isn't a TranscriptBlock, and Note is null with no NoteView
	/// ancestor or a different DataContext type. The handlers then skip speaker actions.
	/// </summary>
	private TranscriptBlock? Block => DataContext as TranscriptBlock;
	private NoteViewModel? Note => this.FindAncestorOfType<NoteView>()?.DataContext as NoteViewModel;

	private void OnChipClick(object? sender, RoutedEventArgs e)
	{
		// Marked handled before the checks, so the click stops here even when no flyout opens.
		e.Handled = true;
		if (Block is { Speaker: { } speaker } && Note is { CanEditSpeakers: true } note)
			NameFlyout($"Name Speaker {speaker}", note.SpeakerName(speaker), note.SpeakerSuggestions(),
				name => note.RenameSpeaker(speaker, name), "Clear name").ShowAt(Chip);
	}
	private void OnCardPointerReleased(object? sender, PointerReleasedEventArgs e)
	{
		// On release the button is no longer down, so the pressed button is read from
		// InitialPressMouseButton.
		if (e.InitialPressMouseButton != MouseButton.Right || Block is not { } block) return;
		e.Handled = true;

		var items = new List<Control>();
		var copy = new MenuItem { Header = "Copy" };
		copy.Click += (_, _) =>
		{
			// Selected text wins; otherwise the whole line.
			var selected = Words.SelectedText;
			// When Note is null or CopyText yields null, the raw block.Line is copied.
			CopyToClipboard(selected is { Length: > 0 } ? selected : Note?.CopyText(block) ?? block.Line);
		};
		items.Add(copy);
		if (block is { Speaker: { } current } && Note is { CanEditSpeakers: true } note)
		{
			var change = new MenuItem { Header = "Change speaker" };
			var sub = new List<Control>();
			// The current speaker is left out so every entry is a real change. For example,
			// speakers 1, 2 and 3 with current 2 list 1 and 3, then "New speaker…".
			foreach (var target in note.SpeakerNumbers.Where(n => n != current))
			{
				var item = new MenuItem { Header = note.SpeakerLabel(target) };
				item.Click += (_, _) => note.ChangeSpeaker(block.Index, new SpeakerTarget.Existing(target));
				sub.Add(item);
			}
			var create = new MenuItem { Header = "New speaker…" };
			create.Click += (_, _) => NewSpeakerFlyout(block, note).ShowAt(Card);
			sub.Add(create);
			change.ItemsSource = sub;
			items.Add(change);
		}
		// Built anew on each open, so the entries match the speakers at that moment.
		ChangeSpeakerMenu = new ContextMenu { ItemsSource = items };
		ChangeSpeakerMenu.Open(Card);
	}

	/// <summary>
	/// Does nothing when the control has no top level or that top level has no clipboard.
	/// </summary>
	private void CopyToClipboard(string text) =>
		TopLevel.GetTopLevel(this)?.Clipboard?.SetTextAsync(text);

	private Flyout NewSpeakerFlyout(TranscriptBlock block, NoteViewModel note) =>
		NameFlyout("New speaker", "", note.SpeakerSuggestions(),
			name => note.ChangeSpeaker(block.Index, new SpeakerTarget.New(name)));

	/// <summary>A small name editor, committed by Done, Enter, or an existing-speaker pick.</summary>
	private static Flyout NameFlyout(string title, string current, IReadOnlyList<string> suggestions,
		Func<string, bool> commit, string? clearLabel = null)
	{
		Flyout? flyout = null;
		flyout = new Flyout { Placement = PlacementMode.BottomEdgeAlignedLeft };
		var box = new TextBox { Text = current, Watermark = "Name", MinWidth = 220, AcceptsReturn = false };
		void finish(string name)
		{
			// Hidden first, so the flyout closes whatever the commit callback then does.
			flyout!.Hide();
			commit(name);
		}
		box.KeyDown += (_, e) =>
		{
			if (e.Key != Key.Enter) return;
			e.Handled = true;
			// A null text commits as an empty string, the same value Clear sends.
			finish(box.Text ?? "");
		};

		var panel = new StackPanel { Spacing = 8, MinWidth = 240 };
		panel.Children.Add(new TextBlock { Text = title, FontWeight = FontWeight.SemiBold });
		panel.Children.Add(box);

		if (suggestions.Count > 0)
		{
			panel.Children.Add(new TextBlock { Text = "Suggestions", Classes = { "tertiary" }, FontSize = 12.5 });
			var list = new StackPanel { Spacing = 4 };
			foreach (var name in suggestions)
			{
				var item = new Button { Content = name, Classes = { "quiet" }, HorizontalAlignment = HorizontalAlignment.Stretch, MinHeight = 30, Padding = new Thickness(12, 4) };
				// A suggestion commits its own name and ignores whatever is typed in the box.
				item.Click += (_, _) => finish(name);
				list.Children.Add(item);
			}
			panel.Children.Add(new ScrollViewer { Content = list, MaxHeight = 160 });
		}

		var actions = new StackPanel { Orientation = Avalonia.Layout.Orientation.Horizontal, Spacing = 8, HorizontalAlignment = HorizontalAlignment.Right };
		// Clear appears only with a label and an existing name. NewSpeakerFlyout passes no label,
		// so its editor never shows Clear.
		if (clearLabel is not null && current.Length > 0)
		{
			var clear = new Button { Content = clearLabel, Classes = { "quiet" }, MinHeight = 30, Padding = new Thickness(14, 4) };
			clear.Click += (_, _) => finish("");
			actions.Children.Add(clear);
		}
		var done = new Button { Content = "Done", Classes = { "primary" }, MinHeight = 30, Padding = new Thickness(16, 4) };
		done.Click += (_, _) => finish(box.Text ?? "");
		actions.Children.Add(done);
		panel.Children.Add(actions);

		flyout.Content = panel;
		// Focus moves to the box on open, so typing and Enter work without a click.
		flyout.Opened += (_, _) => box.Focus();
		return flyout;
	}
}
