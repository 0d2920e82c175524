// Stands in for DictationInput, the Windows build's SendInput of Ctrl+V, its reading of the
// animation setting (SPI_GETCLIENTAREAANIMATION) and its WS_EX_NOACTIVATE window style: these
// machines have no Win32. Ctrl+V goes to the focused X window through Debian's xdotool
// (XTEST, as real keys are); animations are on; the pill window is already shown without
// taking focus (its ShowActivated is off), so there is nothing more to do to the window.
using System.Diagnostics;

namespace AlviVik.Platform.Dictation;

public static class DictationInput
{
    /// <summary>The key events of a Ctrl+V: Ctrl down, V down, V up, Ctrl up.</summary>
    private const int PasteEvents = 4;

    /// <summary>Returns how many key events were sent, as SendInput does: none when xdotool failed.</summary>
    public static int SendPaste()
    {
        try
        {
            using Process xdotool = Process.Start(new ProcessStartInfo("xdotool", "key ctrl+v") { UseShellExecute = false })!;
            xdotool.WaitForExit();
            // SendInput can report a partial count, but here the result is all four events or
            // none.
            return xdotool.ExitCode == 0 ? PasteEvents : 0;
        }
        catch (System.ComponentModel.Win32Exception)
        {
            return 0;
        }
    }

    public static bool AnimationsOn() => true;

    public static void MakeNonActivating(nint window)
    {
    }
}
