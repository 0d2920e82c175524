// Stands in for DictationHook, the Windows build's low-level keyboard hook (WH_KEYBOARD_LL): these
// machines have no such hook, so key events are read, one a line, from the file or named pipe
// (mkfifo) that ALVIVIK_KEYS names. A line is a key and, optionally, `down` or `up`; a key alone
// is pressed and released. Keys: ctrl (left), rctrl, shift, alt, win, esc; any other word is
// another key. Example: printf 'ctrl\nctrl\n' > "$ALVIVIK_KEYS" is a double tap of Ctrl.
// Each event goes through the core's KeyboardTaps, DoubleTapDetector and EscapePolicy, stamped
// with the time it was read, as the hook would; the events are raised on the reading thread.
// Only what is written after the start counts: a file is read from its end, as it grows. Stop
// drops the events read until the next Start, as an unhooked hook sees none.
using System.Diagnostics;
using AlviVik.Core.Dictation;

namespace AlviVik.Platform.Dictation;

public sealed class DictationHook
{
    public const string KeysVariable = "ALVIVIK_KEYS";

    /// <summary>Stands for any key that is neither Control, another modifier nor Escape.</summary>
    private const int OtherKey = 0x41;

    private readonly KeyboardTaps _taps = new();
    private readonly DoubleTapDetector _detector = new();
    private readonly EscapePolicy _escape = new();
    private Thread? _reader;
    private volatile bool _running;

    public event Action? DoubleTapped;

    public event Action? Escaped;

    /// <summary>While true, a bare Escape is taken as dictation's cancel.</summary>
    public bool Dictating { get; set; }

    public bool Running => _running;

    public void Start()
    {
        string? path = Environment.GetEnvironmentVariable(KeysVariable);
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
        {
            throw new InvalidOperationException($"{KeysVariable} names no key file or pipe");
        }
        _running = true;
        // Stop only clears a flag, so the reader thread keeps running. A later Start reuses it
        // with the path read the first time, even if ALVIVIK_KEYS has changed since.
        if (_reader is null)
        {
            _reader = new Thread(() => Read(path)) { IsBackground = true, Name = "Dictation keys" };
            _reader.Start();
        }
    }

    public void Stop() => _running = false;

    /// <summary>Follows the file as it grows; a pipe whose writer has gone is read again as the
    /// next writer comes.</summary>
    private void Read(string path)
    {
        using FileStream stream = new(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        if (stream.CanSeek)
        {
            stream.Seek(0, SeekOrigin.End);
        }
        using StreamReader reader = new(stream);
        while (true)
        {
            string? line = reader.ReadLine();
            if (line is null)
            {
                Thread.Sleep(20);
                continue;
            }
            string[] words = line.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || !_running)
            {
                continue;
            }
            int vk = words[0] switch
            {
                "ctrl" or "lctrl" => KeyboardTaps.VkLControl,
                "rctrl" => KeyboardTaps.VkRControl,
                "shift" => KeyboardTaps.VkLShift,
                "alt" => KeyboardTaps.VkLMenu,
                "win" => KeyboardTaps.VkLWin,
                "esc" or "escape" => KeyboardTaps.VkEscape,
                _ => OtherKey,
            };
            string direction = words.Length > 1 ? words[1] : "press";
            if (direction is "down" or "press")
            {
                Key(vk, true);
            }
            if (direction is "up" or "press")
            {
                Key(vk, false);
            }
        }
    }

    private void Key(int vk, bool down)
    {
        double now = Stopwatch.GetTimestamp() / (double)Stopwatch.Frequency;
        bool modifiersHeld = _taps.AnyModifierHeld;
        if (_taps.Key(vk, down, now) is { } e && _detector.Handle(e))
        {
            DoubleTapped?.Invoke();
        }
        if (_escape.Handle(vk, down, modifiersHeld, Dictating).Cancel)
        {
            Escaped?.Invoke();
        }
    }
}
