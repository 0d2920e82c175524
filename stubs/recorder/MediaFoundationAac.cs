// Stands in for MediaFoundationAac, the Windows build's AAC encoder through Media Foundation:
// these machines have no Media Foundation, so the WAV is handed to Debian's ffmpeg for the .m4a.
// A full disk is reported with ENOSPC as the exception's HResult, as the runtime reports it.
using System.Diagnostics;

namespace AlviVik.App.Recorder;

public sealed class MediaFoundationAac : IAacEncoder
{
    private const int NoSpace = 28;

    public void Encode(string wav, string m4a)
    {
        ArgumentNullException.ThrowIfNull(wav);
        ArgumentNullException.ThrowIfNull(m4a);
        ProcessStartInfo start = new("ffmpeg") { RedirectStandardError = true, UseShellExecute = false };
        foreach (string argument in new[] { "-nostdin", "-y", "-v", "error", "-i", wav, "-c:a", "aac", "-b:a", "128k", "-f", "ipod", m4a })
        {
            start.ArgumentList.Add(argument);
        }
        using Process ffmpeg = Process.Start(start) ?? throw new IOException("ffmpeg did not start");
        string errors = ffmpeg.StandardError.ReadToEnd();
        ffmpeg.WaitForExit();
        if (ffmpeg.ExitCode != 0)
        {
            throw new IOException($"ffmpeg could not encode {Path.GetFileName(wav)}: {errors.Trim()}",
                errors.Contains("No space left on device", StringComparison.Ordinal) ? NoSpace : 0);
        }
    }
}
