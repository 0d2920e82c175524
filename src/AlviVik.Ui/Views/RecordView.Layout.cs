/*
 * Builds the recording screen in code as four overlaid panels (idle, live, saved, failed), each
 * shown by its own boolean binding. Styles make the screen toggle transparent and flip the track's
 * knob when the track has the "on" class. Nine controls are registered by name in a NameScope on
 * the view.
 */
using System.IO.Pipes;
using System.Text.Json;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.Imaging;
using Avalonia.Styling;
using Avalonia.Threading;
using AlviVik.Ui.ViewModels;
using AlviVik.Ui.Services;

namespace AlviVik.Ui.Views;

public partial class RecordView : UserControl
{
    private Button RecordButton;
    private TextBlock IdlePromptText;
    private StackPanel IdleCards;
    private ToggleButton RecordScreenToggle;
    private Border ScreenTrack;
    private TextBlock Timer;
    private PathIcon ScreenMark;
    private ScrollViewer TranscriptScroll;
    private SelectableTextBlock LiveTranscript;

    private void InitializeComponent()
    {
        Styles.Add(new Style(x => x.OfType<ToggleButton>().Class("screenToggle"))
        {
            Setters =
            {
                new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFF)),
                new Setter(TemplatedControl.PaddingProperty, new Thickness(0)),
                new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0)),
                new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
                new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch),
                new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)),
            }
        });
        Styles.Add(new Style(x => x.OfType<ToggleButton>().Class("screenToggle").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
        {
            Setters = { new Setter(ContentPresenter.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFF)) }
        });
        Styles.Add(new Style(x => x.OfType<ToggleButton>().Class("screenToggle").Class(":checked").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
        {
            Setters = { new Setter(ContentPresenter.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFF)) }
        });
        Styles.Add(new Style(x => x.OfType<ToggleButton>().Class("screenToggle").Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
        {
            Setters = { new Setter(ContentPresenter.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFF)) }
        });
        Styles.Add(new Style(x => x.OfType<ToggleButton>().Class("screenToggle").Class(":pressed").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
        {
            Setters = { new Setter(ContentPresenter.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFF)) }
        });
        Styles.Add(new Style(x => x.OfType<ToggleButton>().Class("screenToggle").Class(":pointerover").Descendant().OfType<Border>().Class("card"))
        {
            Setters = { new Setter(Border.BackgroundProperty, Ink<object>("InkCardHover")) }
        });
        Styles.Add(new Style(x => x.OfType<ToggleButton>().Class("screenToggle").Class(":disabled"))
        {
            Setters = { new Setter(Visual.OpacityProperty, 0.6) }
        });
        Styles.Add(new Style(x => x.OfType<Border>().Class("track"))
        {
            Setters = { new Setter(Border.BackgroundProperty, Ink<object>("InkCardHigh")) }
        });
        Styles.Add(new Style(x => x.OfType<Border>().Class("track").Class("on"))
        {
            Setters = { new Setter(Border.BackgroundProperty, Ink<object>("InkSky")) }
        });
        Styles.Add(new Style(x => x.OfType<Border>().Class("track").Descendant().OfType<Ellipse>().Class("knob"))
        {
            Setters =
            {
                new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left),
                new Setter(Shape.FillProperty, Ink<object>("InkPrimary")),
            }
        });
        Styles.Add(new Style(x => x.OfType<Border>().Class("track").Class("on").Descendant().OfType<Ellipse>().Class("knob"))
        {
            Setters =
            {
                new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right),
                new Setter(Shape.FillProperty, Ink<object>("InkBrandInk")),
            }
        });

        RecordButton = new Button
        {
            Name = "RecordButton",
            Classes = { "bare" },
            [!Button.CommandProperty] = new Binding("ToggleCommand"),
            HorizontalAlignment = HorizontalAlignment.Center,
            [!InputElement.IsEnabledProperty] = new Binding("!IsStarting"),
            [AutomationProperties.NameProperty] = "Start recording",
            Content = new Grid
            {
                Width = 150,
                Height = 150,
                Children =
                {
                    new Ellipse
                    {
                        Width = 150,
                        Height = 150,
                        Fill = new RadialGradientBrush
                        {
                            GradientStops =
                            {
                                new GradientStop(Color.FromUInt32(0x55FF453B), 0.35),
                                new GradientStop(Color.FromUInt32(0x00FF453B), 1),
                            }
                        }
                    },
                    new Ellipse
                    {
                        Width = 88,
                        Height = 88,
                        Fill = Ink<IBrush>("InkLiveDeep"),
                        Stroke = Ink<IBrush>("InkLive"),
                        StrokeThickness = 3,
                    },
                    new Ellipse
                    {
                        Width = 52,
                        Height = 52,
                        Fill = Ink<IBrush>("InkLive"),
                    },
                }
            }
        };

        IdlePromptText = new TextBlock
        {
            Name = "IdlePromptText",
            [!TextBlock.TextProperty] = new Binding("IdlePrompt"),
            Classes = { "secondary" },
            FontSize = 14,
            HorizontalAlignment = HorizontalAlignment.Center,
        };

        ScreenTrack = new Border
        {
            [Grid.ColumnProperty] = 2,
            Name = "ScreenTrack",
            Classes = { "track" },
            Width = 36,
            Height = 20,
            CornerRadius = new CornerRadius(10),
            Margin = new Thickness(12, 0, 0, 0),
            VerticalAlignment = VerticalAlignment.Center,
            Child = new Ellipse
            {
                Classes = { "knob" },
                Width = 16,
                Height = 16,
                Margin = new Thickness(2, 0),
                VerticalAlignment = VerticalAlignment.Center,
            }
        };
        ScreenTrack.BindClass("on", new Binding("CaptureScreen"), null);

        RecordScreenToggle = new ToggleButton
        {
            Name = "RecordScreenToggle",
            Classes = { "screenToggle" },
            [!ToggleButton.IsCheckedProperty] = new Binding("CaptureScreen"),
            [!InputElement.IsEnabledProperty] = new Binding("CanCaptureScreen"),
            [!ToolTip.TipProperty] = new Binding("RecordScreenTip"),
            [AutomationProperties.NameProperty] = "Record screen",
            [AutomationProperties.HelpTextProperty] = "Adds a video of the screen to the next recording.",
            Content = new Border
            {
                Classes = { "card" },
                Padding = new Thickness(12, 10),
                Child = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto"),
                    Children =
                    {
                        new Border
                        {
                            [Grid.ColumnProperty] = 0,
                            Width = 28,
                            Height = 28,
                            CornerRadius = new CornerRadius(8),
                            Margin = new Thickness(0, 0, 12, 0),
                            VerticalAlignment = VerticalAlignment.Center,
                            Background = Ink<IBrush>("InkSkyWash"),
                            Child = new PathIcon
                            {
                                Data = Ink<Geometry>("IconDisplay"),
                                Width = 15,
                                Height = 15,
                                Foreground = Ink<IBrush>("InkSky"),
                            }
                        },
                        new StackPanel
                        {
                            [Grid.ColumnProperty] = 1,
                            Spacing = 2,
                            VerticalAlignment = VerticalAlignment.Center,
                            Children =
                            {
                                new TextBlock { Classes = { "title" }, Text = "Record screen" },
                                new TextBlock
                                {
                                    Classes = { "tertiary" },
                                    [!TextBlock.TextProperty] = new Binding("RecordScreenSubtitle"),
                                    TextWrapping = TextWrapping.Wrap,
                                },
                            }
                        },
                        ScreenTrack,
                    }
                }
            }
        };

        Button NoticeButton(string style, string text, string command, string visible) => new Button
        {
            [Grid.ColumnProperty] = 1,
            Classes = { style },
            Margin = new Thickness(12, 0, 0, 0),
            VerticalAlignment = VerticalAlignment.Center,
            Content = text,
            [!Button.CommandProperty] = new Binding(command),
            [!Visual.IsVisibleProperty] = new Binding(visible),
        };

        IdleCards = new StackPanel
        {
            [Grid.RowProperty] = 1,
            Name = "IdleCards",
            Spacing = 10,
            Margin = new Thickness(0, 10, 0, 0),
            Children =
            {
                RecordScreenToggle,
                new Border
                {
                    Classes = { "card" },
                    [!Visual.IsVisibleProperty] = new Binding("Notice.IsShown"),
                    Child = new Grid
                    {
                        ColumnDefinitions = new ColumnDefinitions("*,Auto"),
                        Children =
                        {
                            new StackPanel
                            {
                                [Grid.ColumnProperty] = 0,
                                Spacing = 3,
                                VerticalAlignment = VerticalAlignment.Center,
                                Children =
                                {
                                    new TextBlock
                                    {
                                        Classes = { "title" },
                                        [!TextBlock.TextProperty] = new Binding("Notice.Title"),
                                        TextWrapping = TextWrapping.Wrap,
                                    },
                                    new TextBlock
                                    {
                                        Classes = { "tertiary" },
                                        [!TextBlock.TextProperty] = new Binding("Notice.Detail"),
                                        TextWrapping = TextWrapping.Wrap,
                                        LineHeight = 18,
                                        MaxLines = 2,
                                        TextTrimming = TextTrimming.CharacterEllipsis,
                                        [!Visual.IsVisibleProperty] = new Binding("Notice.HasDetail"),
                                    },
                                }
                            },
                            NoticeButton("primary", "Restart to update", "Notice.RestartCommand", "Notice.CanRestart"),
                            NoticeButton("primary", "Update", "Notice.UpdateCommand", "Notice.CanUpdate"),
                            NoticeButton("quiet", "Renew", "Notice.RenewCommand", "Notice.CanRenew"),
                            NoticeButton("quiet", "Download", "Notice.DownloadCommand", "Notice.CanDownload"),
                        }
                    }
                },
                new Border
                {
                    Classes = { "card" },
                    [!Visual.IsVisibleProperty] = new Binding("!Notice.IsShown"),
                    Child = new Grid
                    {
                        ColumnDefinitions = new ColumnDefinitions("Auto,*"),
                        Children =
                        {
                            new Panel
                            {
                                [Grid.ColumnProperty] = 0,
                                Width = 10,
                                Margin = new Thickness(0, 6, 12, 0),
                                VerticalAlignment = VerticalAlignment.Top,
                                Children =
                                {
                                    new Ellipse
                                    {
                                        Width = 8,
                                        Height = 8,
                                        Fill = Ink<IBrush>("InkHoney"),
                                        [!Visual.IsVisibleProperty] = new Binding("TranscriptionPreparing"),
                                    },
                                    new Ellipse
                                    {
                                        Width = 8,
                                        Height = 8,
                                        Fill = Ink<IBrush>("InkSage"),
                                        [!Visual.IsVisibleProperty] = new Binding("TranscriptionReady"),
                                    },
                                    new Ellipse
                                    {
                                        Width = 8,
                                        Height = 8,
                                        Fill = Ink<IBrush>("InkDegraded"),
                                        [!Visual.IsVisibleProperty] = new Binding("TranscriptionOff"),
                                    },
                                }
                            },
                            new StackPanel
                            {
                                [Grid.ColumnProperty] = 1,
                                Spacing = 3,
                                Children =
                                {
                                    new TextBlock
                                    {
                                        Classes = { "title" },
                                        [!TextBlock.TextProperty] = new Binding("TranscriptionHeadline"),
                                        TextWrapping = TextWrapping.Wrap,
                                    },
                                    new TextBlock
                                    {
                                        Classes = { "tertiary" },
                                        [!TextBlock.TextProperty] = new Binding("TranscriptionDetail"),
                                        TextWrapping = TextWrapping.Wrap,
                                        LineHeight = 18,
                                    },
                                }
                            },
                        }
                    }
                },
                new TextBlock
                {
                    Classes = { "tertiary" },
                    Text = "Free version: recordings stop at 5 minutes.",
                    HorizontalAlignment = HorizontalAlignment.Center,
                    TextWrapping = TextWrapping.Wrap,
                    TextAlignment = TextAlignment.Center,
                    [!Visual.IsVisibleProperty] = new Binding("ShowFreeVersion"),
                },
            }
        };

        var idle = new Grid
        {
            [!Visual.IsVisibleProperty] = new Binding("IsIdle"),
            RowDefinitions = new RowDefinitions("*,Auto"),
            Margin = new Thickness(24, 4, 24, 18),
            Children =
            {
                new Viewbox
                {
                    [Grid.RowProperty] = 0,
                    Stretch = Stretch.Uniform,
                    StretchDirection = StretchDirection.DownOnly,
                    VerticalAlignment = VerticalAlignment.Center,
                    Child = new StackPanel
                    {
                        Spacing = 4,
                        Children = { RecordButton, IdlePromptText }
                    }
                },
                IdleCards,
            }
        };

        Timer = new TextBlock
        {
            Name = "Timer",
            [!TextBlock.TextProperty] = new Binding("Elapsed"),
            FontSize = 40,
            FontWeight = FontWeight.Light,
            Foreground = Ink<IBrush>("InkLive"),
            FontFeatures = new FontFeatureCollection { FontFeature.Parse("+tnum") },
            VerticalAlignment = VerticalAlignment.Center,
            [!Visual.IsVisibleProperty] = new Binding("!IsSaving"),
        };

        ScreenMark = new PathIcon
        {
            Name = "ScreenMark",
            Data = Ink<Geometry>("IconDisplay"),
            Width = 18,
            Height = 18,
            Foreground = Ink<IBrush>("InkSky"),
            VerticalAlignment = VerticalAlignment.Center,
            [!Visual.IsVisibleProperty] = new Binding("IsRecordingScreen"),
            [ToolTip.TipProperty] = "Also recording the screen",
            [AutomationProperties.NameProperty] = "Also recording the screen",
        };

        LiveTranscript = new SelectableTextBlock
        {
            Name = "LiveTranscript",
            Margin = new Thickness(24, 10, 24, 6),
            FontSize = 15,
            LineHeight = 23,
            TextWrapping = TextWrapping.Wrap,
            Foreground = Ink<IBrush>("InkPrimary"),
            SelectionBrush = new ImmutableSolidColorBrush(0x80F2C46D),
        };

        TranscriptScroll = new ScrollViewer
        {
            Name = "TranscriptScroll",
            Margin = new Thickness(-24, 0, -24, 0),
            OpacityMask = new LinearGradientBrush
            {
                StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
                EndPoint = new RelativePoint(0, 1, RelativeUnit.Relative),
                GradientStops =
                {
                    new GradientStop(Color.FromUInt32(0x00FFFFFF), 0),
                    new GradientStop(Color.FromUInt32(0xFF000000), 0.07),
                    new GradientStop(Color.FromUInt32(0xFF000000), 1),
                }
            },
            Content = LiveTranscript,
        };

        var recording = new Grid
        {
            [!Visual.IsVisibleProperty] = new Binding("IsLive"),
            RowDefinitions = new RowDefinitions("Auto,Auto,*"),
            Margin = new Thickness(24, 6, 24, 12),
            Children =
            {
                new Grid
                {
                    [Grid.RowProperty] = 0,
                    ColumnDefinitions = new ColumnDefinitions("Auto,*"),
                    Children =
                    {
                        new Panel
                        {
                            [Grid.ColumnProperty] = 0,
                            Width = 84,
                            Height = 84,
                            Children =
                            {
                                new Button
                                {
                                    Classes = { "bare" },
                                    [!Button.CommandProperty] = new Binding("ToggleCommand"),
                                    HorizontalAlignment = HorizontalAlignment.Center,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    [!Visual.IsVisibleProperty] = new Binding("!IsSaving"),
                                    [AutomationProperties.NameProperty] = "Stop recording",
                                    Content = new Grid
                                    {
                                        Width = 84,
                                        Height = 84,
                                        Children =
                                        {
                                            new Ellipse
                                            {
                                                Width = 84,
                                                Height = 84,
                                                Fill = new RadialGradientBrush
                                                {
                                                    GradientStops =
                                                    {
                                                        new GradientStop(Color.FromUInt32(0x55FF453B), 0.45),
                                                        new GradientStop(Color.FromUInt32(0x00FF453B), 1),
                                                    }
                                                }
                                            },
                                            new Ellipse
                                            {
                                                Width = 60,
                                                Height = 60,
                                                Fill = Ink<IBrush>("InkLiveDeep"),
                                                Stroke = Ink<IBrush>("InkLive"),
                                                StrokeThickness = 3,
                                            },
                                            new Border
                                            {
                                                Width = 22,
                                                Height = 22,
                                                CornerRadius = new CornerRadius(6),
                                                Background = Ink<IBrush>("InkLive"),
                                            },
                                        }
                                    }
                                },
                                new ProgressBar
                                {
                                    [!Visual.IsVisibleProperty] = new Binding("IsSaving"),
                                    IsIndeterminate = true,
                                    Width = 56,
                                    Height = 3,
                                    MinHeight = 3,
                                    HorizontalAlignment = HorizontalAlignment.Center,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    Foreground = Ink<IBrush>("InkHoney"),
                                    Background = Ink<IBrush>("InkCardHigh"),
                                },
                            }
                        },
                        new StackPanel
                        {
                            [Grid.ColumnProperty] = 1,
                            VerticalAlignment = VerticalAlignment.Center,
                            Spacing = 0,
                            Margin = new Thickness(10, 0, 0, 0),
                            Children =
                            {
                                new StackPanel
                                {
                                    Orientation = Orientation.Horizontal,
                                    Spacing = 10,
                                    Children =
                                    {
                                        Timer,
                                        ScreenMark,
                                        new TextBlock
                                        {
                                            Classes = { "secondary" },
                                            FontSize = 20,
                                            Text = "Saving…",
                                            VerticalAlignment = VerticalAlignment.Center,
                                            [!Visual.IsVisibleProperty] = new Binding("IsSaving"),
                                        },
                                    }
                                },
                                new StackPanel
                                {
                                    Orientation = Orientation.Horizontal,
                                    Spacing = 10,
                                    Children =
                                    {
                                        new TextBlock
                                        {
                                            Classes = { "secondary" },
                                            FontSize = 13,
                                            FontWeight = FontWeight.SemiBold,
                                            [!TextBlock.TextProperty] = new Binding("SpeakersLine"),
                                            [!Visual.IsVisibleProperty] = new Binding("SpeakersLine") { Converter = StringConverters.IsNotNullOrEmpty },
                                        },
                                        new TextBlock
                                        {
                                            Classes = { "tertiary" },
                                            FontSize = 13,
                                            [!TextBlock.TextProperty] = new Binding("LimitLine"),
                                            [!Visual.IsVisibleProperty] = new Binding("HasLimitLine"),
                                            VerticalAlignment = VerticalAlignment.Center,
                                        },
                                    }
                                },
                            }
                        },
                    }
                },
                new Border
                {
                    [Grid.RowProperty] = 1,
                    Background = Ink<IBrush>("InkHoneyWash"),
                    CornerRadius = new CornerRadius(10),
                    Padding = new Thickness(12, 8),
                    Margin = new Thickness(0, 10, 0, 0),
                    [!Visual.IsVisibleProperty] = new Binding("HasInputLine"),
                    Child = new TextBlock
                    {
                        [!TextBlock.TextProperty] = new Binding("InputLine"),
                        Foreground = Ink<IBrush>("InkHoney"),
                        FontSize = 13,
                        TextWrapping = TextWrapping.Wrap,
                    }
                },
                new Panel
                {
                    [Grid.RowProperty] = 2,
                    Margin = new Thickness(0, 8, 0, 0),
                    Children =
                    {
                        TranscriptScroll,
                        new TextBlock
                        {
                            FontSize = 15,
                            Foreground = Ink<IBrush>("InkCoral"),
                            [!TextBlock.TextProperty] = new Binding("Placeholder"),
                            [!Visual.IsVisibleProperty] = new Binding("ShowPlaceholder"),
                            TextWrapping = TextWrapping.Wrap,
                            VerticalAlignment = VerticalAlignment.Top,
                            Margin = new Thickness(0, 10, 0, 0),
                        },
                    }
                },
            }
        };

        var saved = new Grid
        {
            [!Visual.IsVisibleProperty] = new Binding("IsSaved"),
            Margin = new Thickness(24, 6, 24, 18),
            Children =
            {
                new Border
                {
                    Classes = { "card" },
                    VerticalAlignment = VerticalAlignment.Center,
                    Padding = new Thickness(22, 20),
                    CornerRadius = new CornerRadius(20),
                    Child = new StackPanel
                    {
                        Spacing = 14,
                        Children =
                        {
                            new StackPanel
                            {
                                Orientation = Orientation.Horizontal,
                                Spacing = 10,
                                Children =
                                {
                                    new Border
                                    {
                                        Width = 30,
                                        Height = 30,
                                        CornerRadius = new CornerRadius(15),
                                        Background = Ink<IBrush>("InkSageWash"),
                                        Child = new PathIcon
                                        {
                                            Data = Ink<Geometry>("IconCheck"),
                                            Width = 18,
                                            Height = 18,
                                            Foreground = Ink<IBrush>("InkSage"),
                                        }
                                    },
                                    new TextBlock
                                    {
                                        Text = "Saved",
                                        Foreground = Ink<IBrush>("InkSage"),
                                        FontSize = 15,
                                        FontWeight = FontWeight.SemiBold,
                                        VerticalAlignment = VerticalAlignment.Center,
                                    },
                                }
                            },
                            new StackPanel
                            {
                                Spacing = 4,
                                Children =
                                {
                                    new TextBlock
                                    {
                                        [!TextBlock.TextProperty] = new Binding("SavedTitle"),
                                        FontSize = 20,
                                        FontWeight = FontWeight.SemiBold,
                                        TextWrapping = TextWrapping.Wrap,
                                    },
                                    new TextBlock
                                    {
                                        Classes = { "tertiary" },
                                        FontSize = 13,
                                        [!TextBlock.TextProperty] = new Binding("SavedDetail"),
                                    },
                                }
                            },
                            new ItemsControl
                            {
                                [!ItemsControl.ItemsSourceProperty] = new Binding("Caveats"),
                                [!Visual.IsVisibleProperty] = new Binding("HasCaveats"),
                                ItemTemplate = new FuncDataTemplate<string>((text, _) => new TextBlock
                                {
                                    Text = text,
                                    TextWrapping = TextWrapping.Wrap,
                                }),
                            },
                            new StackPanel
                            {
                                Orientation = Orientation.Horizontal,
                                Spacing = 10,
                                Margin = new Thickness(0, 4, 0, 0),
                                Children =
                                {
                                    new Button
                                    {
                                        Classes = { "primary" },
                                        Content = "Open note",
                                        [!Button.CommandProperty] = new Binding("OpenNoteCommand"),
                                        [!Visual.IsVisibleProperty] = new Binding("CanOpenNote"),
                                    },
                                    new Button
                                    {
                                        Classes = { "quiet" },
                                        Content = "New recording",
                                        [!Button.CommandProperty] = new Binding("NewRecordingCommand"),
                                    },
                                }
                            },
                        }
                    }
                },
            }
        };

        var failed = new Grid
        {
            [!Visual.IsVisibleProperty] = new Binding("IsFailed"),
            Margin = new Thickness(24, 6, 24, 18),
            Children =
            {
                new Border
                {
                    Classes = { "card" },
                    VerticalAlignment = VerticalAlignment.Center,
                    Padding = new Thickness(22, 20),
                    CornerRadius = new CornerRadius(20),
                    Child = new StackPanel
                    {
                        Spacing = 12,
                        Children =
                        {
                            new TextBlock
                            {
                                Text = "Couldn't record",
                                Foreground = Ink<IBrush>("InkBlocking"),
                                FontSize = 17,
                                FontWeight = FontWeight.SemiBold,
                            },
                            new TextBlock
                            {
                                Classes = { "body", "secondary" },
                                [!TextBlock.TextProperty] = new Binding("FailedMessage"),
                            },
                            new Button
                            {
                                Classes = { "quiet" },
                                Content = "Try again",
                                [!Button.CommandProperty] = new Binding("NewRecordingCommand"),
                                HorizontalAlignment = HorizontalAlignment.Left,
                                Margin = new Thickness(0, 4, 0, 0),
                            },
                        }
                    }
                },
            }
        };

        Content = new Grid
        {
            Children = { idle, recording, saved, failed }
        };

        var names = new NameScope();
        names.Register("RecordButton", RecordButton);
        names.Register("IdlePromptText", IdlePromptText);
        names.Register("IdleCards", IdleCards);
        names.Register("RecordScreenToggle", RecordScreenToggle);
        names.Register("ScreenTrack", ScreenTrack);
        names.Register("Timer", Timer);
        names.Register("ScreenMark", ScreenMark);
        names.Register("TranscriptScroll", TranscriptScroll);
        names.Register("LiveTranscript", LiveTranscript);
        NameScope.SetNameScope(this, names);
        names.Complete();
    }

    /// <summary>
    /// Returns null if there is no running Application, the key is not found, or the resource is
    /// not a T.
    /// </summary>
    private static T? Ink<T>(string key) where T : class
        => Application.Current?.FindResource(key) as T;
}
