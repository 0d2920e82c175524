/*
 * Finds bindings in the views whose path matches no property on their view model. A log sink is
 * set up, and the main window is opened over a store holding one note. The test shows every tab
 * and opens that note, then expects no missing-accessor messages.
 */
using Avalonia.Headless.XUnit;
using Avalonia.Logging;
using Avalonia.Threading;
using AlviVik.Ui.ViewModels;
using AlviVik.Ui.Views;

namespace AlviVik.Tests.Ui;

public class ViewBindingTests
{
    /// <summary>Collects the bindings whose path names nothing on their view model.</summary>
    private sealed class MissingNames : ILogSink
    {
        public List<string> Found { get; } = [];
        /// <summary>
        /// Only messages from the binding area are asked for, so no other logging reaches Log.
        /// </summary>
        public bool IsEnabled(LogEventLevel level, string area) => area == LogArea.Binding;
        public void Log(LogEventLevel level, string area, object? source, string messageTemplate) { }
        public void Log(LogEventLevel level, string area, object? source, string messageTemplate, params object?[] values)
        {
            var text = string.Join(" ", values);
            // Keeps only entries whose joined values contain Avalonia's missing-accessor text;
            // other binding messages are ignored.
            if (text.Contains("Could not find a matching property accessor", StringComparison.Ordinal))
            {
                Found.Add(text);
            }
        }
    }

    [AvaloniaFact]
    public async Task Every_page_binds_only_names_its_view_model_has()
    {
        using var dir = new TempDir();
        UiTestApp.WriteNote(dir, DateTimeOffset.UtcNow, "[0:01] [speaker 1] Hello there.");
        var model = new MainViewModel(UiTestApp.Services(dir));
        var sink = new MissingNames();
        // Logger.Sink is shared by the whole process, so it is set back to null in finally even if
        // the window throws.
        Logger.Sink = sink;
        try
        {
            var window = new MainWindow { DataContext = model };
            window.Show();
            foreach (var tab in new[] { Tab.Record, Tab.Vocabulary, Tab.Settings, Tab.Library })
            {
                model.Show(tab);
                // RunJobs runs the queued UI work, so each page's bindings are resolved, and any
                // failures logged, before the next tab is shown.
                Dispatcher.UIThread.RunJobs();
            }
            await model.Library.ReloadAsync();
            Dispatcher.UIThread.RunJobs();
            // Opens the first row of the first section, which is the note written above; this
            // throws if the library loaded nothing.
            model.Library.OpenCommand.Execute(model.Library.Sections[0].Rows[0]);
            Dispatcher.UIThread.RunJobs();
            window.AllowClose = true;
            window.Close();
        }
        finally
        {
            Logger.Sink = null;
        }
        Assert.Empty(sink.Found);
    }
}
