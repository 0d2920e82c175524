using AlviVik.App.Recorder;

namespace AlviVik.App;

/// <summary>
/// The program's start. One mode an invocation: the console recorder, or the window (after
/// waiting out the copy an update replaced, when it says so).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        ArgumentNullException.ThrowIfNull(args);
        if (args is ["--record-cli", .. var rest])
        {
            // RecordCli parses only its own options, so the mode's flag is taken off.
            return RecordCli.RunAsync(rest).GetAwaiter().GetResult();
        }

        // The window: its start comes with the user interface.
        Console.Error.WriteLine("AlviVik's window is not built yet. Record from the console with: AlviVik --record-cli [--seconds N] [--screen]");
        return 1;
    }
}
