// Stands in for DictationTarget, the Windows build's reading of the focused element through UI
// Automation (its rectangle, its password flag, the window's elevation): these machines have no UI
// Automation, so the target is the pointer's position on the X display, read with Debian's
// xdotool (`xdotool getmouselocation`). Nothing about the focused element can be read, so the
// core's PasswordFieldPolicy, given no focus and no password style, never refuses it, and no
// window here runs elevated. Without a display the anchor is the screen's corner.
using System.Diagnostics;
using System.Globalization;
using AlviVik.Core.Dictation;

namespace AlviVik.Platform.Dictation;

public static class DictationTarget
{
    public static TargetFacts Read()
    {
        double x = 0, y = 0;
        try
        {
            ProcessStartInfo start = new("xdotool", "getmouselocation --shell")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            using Process xdotool = Process.Start(start)!;
            string output = xdotool.StandardOutput.ReadToEnd();
            xdotool.WaitForExit();
            foreach (string line in output.Split('\n'))
            {
                if (line.StartsWith("X=", StringComparison.Ordinal))
                {
                    x = double.Parse(line[2..], CultureInfo.InvariantCulture);
                }
                else if (line.StartsWith("Y=", StringComparison.Ordinal))
                {
                    y = double.Parse(line[2..], CultureInfo.InvariantCulture);
                }
            }
        }
        catch (System.ComponentModel.Win32Exception)
        {
            // No xdotool: the corner will do.
        }
        bool password = PasswordFieldPolicy.Refuses(PasswordFieldPolicy.Focus.None, null);
        // The rectangle is a zero-size point at the pointer, where UI Automation would give the
        // focused element's bounds.
        return new TargetFacts(new Anchor(AnchorKind.Pointer, new ScreenRect(x, y, 0, 0)), password, false);
    }
}
