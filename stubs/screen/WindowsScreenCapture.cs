// Stands in for WindowsScreenCapture, the Windows build's screen recording through
// Windows.Graphics.Capture and Media Foundation (FrameConverter, MovieWriter): these machines
// have no Windows screen. It records the X display named by $DISPLAY (Xvfb here) with Debian's
// ffmpeg, H.264 at 30 frames a second, and muxes the recording's own audio, handed to
// WriteAudio, as AAC into the same file; the file ends with that audio. Without a display
// IsSupported is false and the recording goes on as audio only.
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using AlviVik.App.Recorder;
using AlviVik.Core.Screen;

namespace AlviVik.Screen;

public sealed class WindowsScreenCapture(Action<string> log) : IScreenCapture
{
    private static string? Display => Environment.GetEnvironmentVariable("DISPLAY");

    public bool IsSupported => !string.IsNullOrEmpty(Display);

    public IScreenVideo Create(string path, double originHostSeconds)
    {
        ArgumentNullException.ThrowIfNull(path);
        return new X11ScreenVideo(path, Display ?? throw new NotSupportedException("there is no display"), log);
    }
}

/// <summary>One ffmpeg run: the display in, the audio on its standard input, one .mov out.</summary>
internal sealed partial class X11ScreenVideo(string path, string display, Action<string> log) : IScreenVideo
{
    private readonly System.Threading.Channels.Channel<byte[]> _audio =
        System.Threading.Channels.Channel.CreateUnbounded<byte[]>(new() { SingleReader = true });
    private readonly StringBuilder _errors = new();
    private Process? _ffmpeg;
    private Task _feeding = Task.CompletedTask;
    private Task _reading = Task.CompletedTask;
    private volatile bool _finishing;
    private long _frames;

    public event Action<string>? Failed;

    public long FramesWritten => Interlocked.Read(ref _frames);

    public void Start()
    {
        ProcessStartInfo start = new("ffmpeg")
        {
            RedirectStandardInput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        string rate = ScreenVideo.FramesPerSecond.ToString(CultureInfo.InvariantCulture);
        foreach (string argument in new[]
        {
            "-nostdin", "-y", "-v", "error", "-nostats", "-progress", "pipe:2",
            "-f", "x11grab", "-framerate", rate, "-i", display,
            "-f", "s16le", "-ar", "48000", "-ac", "2", "-i", "pipe:0",
            "-map", "0:v", "-map", "1:a", "-vf", "crop=trunc(iw/2)*2:trunc(ih/2)*2",
            "-c:v", "libx264", "-preset", "ultrafast", "-pix_fmt", "yuv420p", "-r", rate,
            "-c:a", "aac", "-shortest", "-f", "mov", path,
        })
        {
            start.ArgumentList.Add(argument);
        }
        Process ffmpeg = Process.Start(start) ?? throw new IOException("ffmpeg did not start");
        _ffmpeg = ffmpeg;
        _reading = Task.Run(() => ReadProgress(ffmpeg));
        _feeding = Task.Run(() => FeedAsync(ffmpeg));
    }

    public void WriteAudio(int startSample, float[] stereo)
    {
        if (!_finishing)
        {
            _audio.Writer.TryWrite(ScreenVideo.Pcm16(stereo));
        }
    }

    public async Task<string?> FinishAsync()
    {
        _finishing = true;
        _audio.Writer.TryComplete();
        if (_ffmpeg is not { } ffmpeg)
        {
            return "the screen recording never started";
        }
        await _feeding.ConfigureAwait(false);
        await ffmpeg.WaitForExitAsync().ConfigureAwait(false);
        await _reading.ConfigureAwait(false);
        return ffmpeg.ExitCode == 0 ? null : Reason(ffmpeg);
    }

    /// <summary>The audio goes to ffmpeg as it comes; its end is the file's end.</summary>
    private async Task FeedAsync(Process ffmpeg)
    {
        Stream input = ffmpeg.StandardInput.BaseStream;
        try
        {
            await foreach (byte[] block in _audio.Reader.ReadAllAsync().ConfigureAwait(false))
            {
                await input.WriteAsync(block).ConfigureAwait(false);
            }
            input.Close();
        }
        catch (IOException)
        {
            // ffmpeg has gone; its exit says why.
        }
    }

    /// <summary>Counts the frames ffmpeg reports and keeps what else it says, which is its errors.</summary>
    private void ReadProgress(Process ffmpeg)
    {
        while (ffmpeg.StandardError.ReadLine() is { } line)
        {
            if (FrameLine().Match(line) is { Success: true } frame)
            {
                Interlocked.Exchange(ref _frames, long.Parse(frame.Groups[1].Value, CultureInfo.InvariantCulture));
            }
            else if (!ProgressLine().IsMatch(line))
            {
                lock (_errors)
                {
                    _errors.AppendLine(line);
                }
            }
        }
        ffmpeg.WaitForExit();
        if (!_finishing)
        {
            string reason = Reason(ffmpeg);
            log("Screen recording: " + reason);
            Failed?.Invoke(reason);
        }
    }

    private string Reason(Process ffmpeg)
    {
        lock (_errors)
        {
            string said = _errors.ToString().Trim();
            return said.Length > 0 ? said : "ffmpeg ended with code " + ffmpeg.ExitCode.ToString(CultureInfo.InvariantCulture);
        }
    }

    public void Dispose()
    {
        _finishing = true;
        _audio.Writer.TryComplete();
        if (_ffmpeg is { } ffmpeg)
        {
            try
            {
                ffmpeg.Kill();
            }
            catch (InvalidOperationException)
            {
                // Already ended.
            }
        }
    }

    [GeneratedRegex(@"^frame=(\d+)$")]
    private static partial Regex FrameLine();

    [GeneratedRegex(@"^[a-z0-9_]+=\S*$")]
    private static partial Regex ProgressLine();
}
