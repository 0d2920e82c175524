/*
 * Checks three recorder rules: recognising a full disk from its exception, when a lost microphone
 * is given up, and the launch sweep that turns a killed recording's leftover audio into an inbox
 * note.
 */
using AlviVik.App.Recorder;
using AlviVik.Audio;

namespace AlviVik.Tests.Recorder;

public class RecorderRulesTests
{
    [Fact]
    public void A_full_disk_is_recognised_by_its_error_and_nothing_else_is()
    {
        // Linux reports a full disk as ENOSPC; /dev/full always is one.
        var full = Assert.ThrowsAny<IOException>(() => File.WriteAllBytes("/dev/full", new byte[4096]));

        // IsDiskFull looks through the wrapping exception to the inner one; an IOException with
        // another cause does not count.
        Assert.True(RecordingFiles.IsDiskFull(new InvalidOperationException("wrapped", full)));
        Assert.False(RecordingFiles.IsDiskFull(new IOException("the file is in use")));
    }

    [Fact]
    public void A_lost_microphone_is_waited_for_then_given_up_unless_system_audio_still_records()
    {
        var policy = new MicReopenPolicy();
        TimeSpan at = TimeSpan.FromMinutes(1);

        Assert.Equal(MicActionKind.Reinitialize, policy.Handle(MicEvent.Invalidated, at, false).Kind);
        Assert.Equal(MicActionKind.KeepWaiting, policy.Handle(MicEvent.NoDevices, at, false).Kind);
        // Past GiveUpAfter it still waits while the third argument, system audio recording, is
        // true; the next line stops it once that argument is false.
        Assert.Equal(MicActionKind.KeepWaiting, policy.Handle(MicEvent.NoDevices, at + MicReopenPolicy.GiveUpAfter, true).Kind);
        Assert.Equal(new MicAction(MicActionKind.Stop, MicReopenPolicy.GoneCaveat),
            policy.Handle(MicEvent.NoDevices, at + MicReopenPolicy.GiveUpAfter, false));
    }

    [Fact]
    public void The_launch_sweep_salvages_a_killed_recordings_audio_into_the_inbox()
    {
        using var dir = new TempDir();
        var paths = new RecorderPaths(Directory.CreateDirectory(dir["recording"]).FullName, dir["memory"]);
        // A run killed mid-recording: audio on disk, a header that never learned its length.
        var wav = new PartWavWriter(paths.PartWav("2026-03-04-093000"));
        // 96000 samples are one second of interleaved stereo at 48 kHz, with an amplitude of 0.5.
        wav.Write(Enumerable.Range(0, 96000).Select(i => MathF.Sin(i / 10f) / 2).ToArray());
        // Dispose and not Finalise, so the header is left as a killed run leaves it.
        wav.Dispose();

        SweepReport report = LaunchSweep.Run(paths, new MediaFoundationAac());

        Assert.Equal(["2026-03-04-093000"], report.Committed);
        Assert.Empty(report.Problems);
        Assert.True(File.Exists(Path.Combine(paths.Inbox, "2026-03-04-093000.m4a")));
        Assert.True(File.Exists(Path.Combine(paths.Inbox, "2026-03-04-093000.json")));
        // Both the .m4a and the .json take the recording's stem, and the recording folder is left
        // empty.
        Assert.Empty(Directory.GetFiles(paths.Recording));
    }
}
