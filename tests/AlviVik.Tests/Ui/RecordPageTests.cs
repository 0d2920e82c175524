/*
 * Drives the record page through the tray menu, with a real main window on Avalonia's headless
 * platform. The session recorder plays a three-second tone as the microphone and transcribes
 * through a shared words engine, and the page's text is checked while recording and after saving.
 * Recorder and Until are shared helpers: Until polls a condition and fails the test if it never
 * holds.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using AlviVik.App.Desktop;
using AlviVik.App.Recorder;
using AlviVik.Core.Store;
using AlviVik.Core.Transcript;
using AlviVik.Engine;
using AlviVik.Tests.Recorder;
using AlviVik.Ui;
using AlviVik.Ui.Services;
using AlviVik.Ui.ViewModels;
using AlviVik.Ui.Views;

namespace AlviVik.Tests.Ui;

public class RecordPageTests
{
    private static readonly SessionTests.WordsEngine Engine = new();

    [AvaloniaFact]
    public async Task The_record_page_records_through_the_session_recorder_started_and_stopped_from_the_tray_and_shows_saved()
    {
        using var dir = new TempDir();
        var settings = new SettingsFile(dir["settings.json"]);
        // The same engine instance serves as both the engine and its disposable handle.
        await using var recorder = Recorder(dir, settings, () => Task.FromResult<(IEngine, IAsyncDisposable, bool, string)>(
            (Engine, Engine, true, "test engine")));
        await recorder.PrepareAsync();
        var model = new MainViewModel(new UiServices(recorder, NoUpdater.Instance, new NoteLibrary(new Store(dir["store"])),
            settings, new AppInfo("1.0.0", "2026-01-15")));
        var window = new MainWindow { DataContext = model };
        window.Show();
        // The first tray item toggles recording, and its header tells which way it will go.
        var record = NotchTray.Menu(model, () => { }).Items.OfType<NativeMenuItem>().First();

        Click(record);
        // Recording starts asynchronously, so the test waits for the first transcript block.
        await Until(() => model.Record.HasTranscript);
        Assert.Equal(NotchTray.StopRecording, record.Header);
        Assert.Equal("hello world", model.Record.Blocks[0].Text);
        Assert.True(model.Record.ShowFreeVersion);
        Click(record);
        await Until(() => model.Record.IsSaved);

        Assert.Equal(NotchTray.StartRecording, record.Header);
        // Only text visible in the window counts, so the saved headline and title must actually be
        // on screen.
        var shown = window.GetVisualDescendants().OfType<TextBlock>().Where(t => t.IsEffectivelyVisible).Select(t => t.Text).ToList();
        Assert.Contains(RecordViewModel.SavedHeadline, shown);
        Assert.Contains(model.Record.SavedTitle, shown);
        Assert.StartsWith("Recording ", model.Record.SavedTitle);
        window.AllowClose = true;
        window.Close();
    }

    [AvaloniaFact]
    public void The_tray_items_open_their_pages_hide_the_notch_and_quit()
    {
        using var dir = new TempDir();
        var model = new MainViewModel(UiTestApp.Services(dir));
        int quits = 0;
        // Separators are left out and the other items keyed by header, so each one can be clicked
        // by name.
        var items = NotchTray.Menu(model, () => quits++).Items.OfType<NativeMenuItem>()
            .Where(i => i is not NativeMenuItemSeparator).ToDictionary(i => i.Header!);

        Click(items[NotchTray.Library]);
        Assert.Equal((Tab.Library, true), (model.Tab, model.IsExpanded));
        Click(items[NotchTray.Settings]);
        Assert.Same(model.Settings, model.Page);
        Click(items[NotchTray.ShowTheNotch]);
        // Hiding the notch also unchecks its tray item.
        Assert.Equal((false, false), (model.NotchShown, items[NotchTray.ShowTheNotch].IsChecked));
        Click(items[NotchTray.Quit]);
        Assert.Equal(1, quits);
    }

    /// <summary>A click as the tray host delivers it.</summary>
    private static void Click(NativeMenuItem item) => ((INativeMenuItemExporterEventsImplBridge)item).RaiseClicked();

    internal static async Task Until(Func<bool> done)
    {
        // Polls every 50 ms for up to 300 tries, about 15 seconds, then asserts the condition one
        // last time.
        for (int i = 0; i < 300 && !done(); i++)
        {
            await Task.Delay(50);
        }
        Assert.True(done());
    }

    /// <summary>The app's recorder over the stand-in devices, a tone playing as the microphone, and the given engine start.</summary>
    internal static SessionRecorder Recorder(TempDir dir, SettingsFile settings,
        Func<Task<(IEngine, IAsyncDisposable, bool, string)>> engine)
    {
        // A three-second tone file is played as the microphone, with a new WavPlayer for each call
        // to the sources' factory.
        string mic = SessionTests.Tone(dir["mic.wav"], seconds: 3);
        return new(engine, () => new RecorderPaths(dir["recording"], dir["store"]),
            () => new SessionRecorder.SessionParts(new SessionTests.Sources(() => new WavPlayer(mic)), new SystemClock(),
                new MediaFoundationAac(), new DriveSpace(), new PowerEvents(new PowerWatch())),
            settings, "2026-01-15", _ => { });
    }
}
