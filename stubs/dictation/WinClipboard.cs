// Stands in for WinClipboard, the Windows build's Win32 clipboard (OpenClipboard, its formats,
// GetClipboardSequenceNumber): these machines have no Win32, so this is the X display's CLIPBOARD
// selection through Debian's xclip. Read takes every target the owner offers (xclip -t TARGETS),
// text as CF_UNICODETEXT and the rest by name. X has no sequence number, so Sequence moves
// whenever the clipboard's offer or text differs from what this clipboard last saw. xclip serves
// one target at a time, so Replace puts back the text when there was text, else the first
// target, and an empty text when there was nothing. A write xclip could not make is reported
// as a busy clipboard.
using System.Diagnostics;
using AlviVik.Core.Dictation;

namespace AlviVik.Platform.Dictation;

public sealed class WinClipboard(nint hwnd, Action<string> log) : IClipboardAccess
{
    private const string Text = "UTF8_STRING";

    /// <summary>Targets that describe the selection rather than hold its content.</summary>
    private static readonly HashSet<string> Meta = ["TARGETS", "TIMESTAMP", "MULTIPLE", "SAVE_TARGETS", "DELETE"];

    private readonly nint _owner = hwnd;
    private byte[] _seen = [];
    private long _sequence;

    public IReadOnlyList<ClipboardFormat> Read()
    {
        List<ClipboardFormat> formats = [];
        (int exit, byte[] targets) = Run(["-t", "TARGETS", "-o"], null);
        if (exit != 0)
        {
            return formats;
        }
        foreach (string target in System.Text.Encoding.UTF8.GetString(targets).Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            if (Meta.Contains(target))
            {
                continue;
            }
            (int got, byte[] data) = Run(["-t", target, "-o"], null);
            if (got != 0)
            {
                log($"dictation: the clipboard's {target} could not be read");
                continue;
            }
            formats.Add(new ClipboardFormat(target == Text ? ClipboardFormats.UnicodeText : 0xC000u + (uint)formats.Count, target, data));
        }
        return formats;
    }

    public long WriteText(string text)
    {
        Write(Text, System.Text.Encoding.UTF8.GetBytes(text));
        return Sequence;
    }

    public long Sequence
    {
        get
        {
            byte[] now = [.. Run(["-t", "TARGETS", "-o"], null).Output, .. Run(["-o"], null).Output];
            if (!now.AsSpan().SequenceEqual(_seen))
            {
                _seen = now;
                _sequence++;
            }
            return _sequence;
        }
    }

    public void Replace(IReadOnlyList<ClipboardFormat> formats)
    {
        ArgumentNullException.ThrowIfNull(formats);
        ClipboardFormat? kept = formats.FirstOrDefault(f => f.Name == Text) ?? formats.FirstOrDefault();
        Write(kept?.Name ?? Text, kept?.Data ?? []);
    }

    private void Write(string target, byte[] data)
    {
        (int exit, _) = Run(["-t", target, "-i"], data);
        if (exit != 0)
        {
            throw new ClipboardBusyException($"xclip could not write the clipboard (window {_owner})");
        }
    }

    /// <summary>Runs xclip on the clipboard selection. Only a read's output is taken: a write's
    /// xclip stays behind to serve the selection, and must not hold this process's pipes.</summary>
    private static (int Exit, byte[] Output) Run(string[] arguments, byte[]? input)
    {
        ProcessStartInfo start = new("xclip")
        {
            UseShellExecute = false,
            RedirectStandardInput = input is not null,
            RedirectStandardOutput = input is null,
            RedirectStandardError = input is null,
        };
        start.ArgumentList.Add("-selection");
        start.ArgumentList.Add("clipboard");
        foreach (string argument in arguments)
        {
            start.ArgumentList.Add(argument);
        }
        try
        {
            using Process xclip = Process.Start(start)!;
            byte[] output = [];
            if (input is not null)
            {
                xclip.StandardInput.BaseStream.Write(input);
                xclip.StandardInput.Close();
            }
            else
            {
                using MemoryStream buffer = new();
                Task errors = xclip.StandardError.ReadToEndAsync();
                xclip.StandardOutput.BaseStream.CopyTo(buffer);
                errors.Wait();
                output = buffer.ToArray();
            }
            xclip.WaitForExit();
            return (xclip.ExitCode, output);
        }
        catch (System.ComponentModel.Win32Exception)
        {
            return (-1, []);
        }
    }
}
