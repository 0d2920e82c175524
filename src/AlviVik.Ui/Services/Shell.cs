using System.Diagnostics;

namespace AlviVik.Ui.Services;

/// <summary>
/// Hands a note's files to the system, because playing audio or video and browsing folders are
/// the desktop's jobs, not the notch's.
/// </summary>
public sealed class Shell
{
    /// <summary>Opens the file with the app the system picks for it.</summary>
    public void Open(string path)
    {
        ArgumentNullException.ThrowIfNull(path);
        if (OperatingSystem.IsWindows())
        {
            // With UseShellExecute the system picks the app associated with the file. The process
            // handle is disposed at once, and the opened app keeps running.
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true })?.Dispose();
        }
        else
        {
            Start("xdg-open", path);
        }
    }

    /// <summary>Shows the file in its folder; Explorer selects it, elsewhere the folder opens.</summary>
    public void ShowInFolder(string? path)
    {
        if (path is null)
        {
            return;
        }
        if (OperatingSystem.IsWindows())
        {
            // Explorer takes "/select,path" as a single argument. It opens the parent folder with
            // the file highlighted.
            Start("explorer.exe", "/select," + path);
        }
        else
        {
            // xdg-open cannot select a file, so the containing folder opens instead. The path
            // itself is the fallback when it has no parent, as with a root.
            Start("xdg-open", Path.GetDirectoryName(Path.GetFullPath(path)) ?? path);
        }
    }

    /// <summary>
    /// ArgumentList passes the argument whole, without shell quoting, so spaces in a path survive.
    /// </summary>
    private static void Start(string opener, string argument) =>
        Process.Start(new ProcessStartInfo(opener) { ArgumentList = { argument }, UseShellExecute = false })?.Dispose();
}
