using Avalonia.Threading;
using AlviVik.Core.Dictation;
using AlviVik.Platform.Dictation;

namespace AlviVik.App.Dictation;

/// <summary>
/// The clipboard paste: park the text, send Ctrl+V, put the old clipboard
/// back. Runs on the UI thread.
/// </summary>
internal sealed class ClipboardInserter(AvaloniaPill pill, Action<string> log) : ITextInserter
{
    /// <summary>
    /// How long after Ctrl+V the previous clipboard is put back.
    /// </summary>
    public static readonly TimeSpan RestoreAfter = TimeSpan.FromMilliseconds(400);

    public async Task<InsertResult> InsertAsync(string text)
    {
        // Whitespace-only text never touches the clipboard.
        if (string.IsNullOrWhiteSpace(text)) return InsertResult.Empty;

        try
        {
            return await Dispatcher.UIThread.InvokeAsync(async () =>
            {
                // The clipboard is opened under the pill window's handle, which may create the
                // window, so this runs on the UI thread.
                var clipboard = new WinClipboard(pill.Handle, log);
                var pending = ClipboardSwap.Put(text, clipboard);

                // When no keys are accepted, the old clipboard is not restored, and the dictation
                // stays there for a manual paste.
                if (DictationInput.SendPaste() == 0)
                {
                    log("dictation: Windows took none of the Ctrl+V keys; the dictation was left on the clipboard");
                    return InsertResult.ClipboardBusy;
                }

                // Gives the target time to read the clipboard before the old content returns.
                await Task.Delay(RestoreAfter);

                try
                {
                    // Only put the old clipboard back if the dictation is
                    // still what is there; a copy made meanwhile wins.
                    if (!ClipboardSwap.Restore(pending, clipboard))
                        log("dictation: the clipboard changed meanwhile; left as it is");
                }
                catch (ClipboardBusyException)
                {
                    log("dictation: the clipboard was busy; the previous clipboard was not put back");
                }

                // Reported as Inserted even when the restore failed, because the paste itself was
                // sent.
                return InsertResult.Inserted;
            });
        }
        catch (ClipboardBusyException)
        {
            // A busy clipboard before Ctrl+V was sent ends up here. A busy restore is handled
            // inside.
            return InsertResult.ClipboardBusy;
        }
    }
}
