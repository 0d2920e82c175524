namespace AlviVik.App.Recorder;

using System.Buffers.Binary;
using System.Globalization;
using AlviVik.Audio;
using AlviVik.Core.Store;
using AlviVik.Core.Text;

/// <summary>
/// Naming and the `.json` sidecar for a live recording. Wall-clock only.
/// </summary>
public static class RecordingFiles {

  /// <summary>`YYYY-MM-DD-HHmmss` for the keyboard path, in the device's zone.</summary>
  public static string Stem(DateTimeOffset at, TimeZoneInfo zone) {
    // Only the instant and the zone count. The offset carried by `at` does not change the name.
    return TimeZoneInfo.ConvertTime(at, zone).ToString("yyyy-MM-dd-HHmmss", CultureInfo.InvariantCulture);
  }

  /// <summary>
  /// A collision-free stem: the bare <c>YYYY-MM-DD-HHmmss</c> when free, else <c>YYYY-MM-DD-HHmmss-2</c>,
  /// <c>-3</c>, ….
  /// </summary>
  public static string FreeStem(string stem, IEnumerable<string> taken) {
    // A hidden name (a leading dot) PARTICIPATES in the collision numbering, so the number is not reused
    // behind a hidden file. A name that begins with a dot is unhidden for this comparison.
    List<string> names = taken.Select(name => name.StartsWith('.') ? name[1..] : name).ToList();
    string candidate = stem;
    // The test is a prefix match, so "stem.m4a", "stem.json" or "stem-2" all take "stem". Each
    // candidate is tested before the counter moves on.
    for (int n = 2; names.Any(name => name.StartsWith(candidate, StringComparison.Ordinal)) && n < 100; n++) {
      candidate = string.Create(CultureInfo.InvariantCulture, $"{stem}-{n}");
    }
    // The count stops at 99. Past that, the last candidate is returned as it stands.
    return candidate;
  }

  /// <summary>
  /// The sidecar: like the URL path's, minus <c>title</c> and <c>note_id</c>, written with its
  /// members sorted.
  /// </summary>
  public static byte[] SidecarJson(string id, DateTimeOffset startedAt, double durationSec, bool sawSignal,
    string transcript, string engine) {
    // This is UTC to the second, with the fraction dropped. 14:03:07.900+02:00 writes 12:03:07Z.
    string startedIso = startedAt.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
    List<KeyValuePair<string, object>> members = new(8) { // eight fields below — keep in step
      new("app", "alvivik"),
      new("duration_sec", durationSec),
      new("engine", engine),
      new("id", id),
      new("saw_signal", sawSignal),
      new("source", "hotkey"),
      new("started_at", startedIso),
      new("transcript", transcript),
    };
    // sortedKeys fixes the member order in the bytes, whatever the order of the list above.
    return StrictUtf8.Bytes(AppleJson.Write(members, pretty: true, sortedKeys: true));
  }

  /// <summary>
  /// The waveform, computed once from the saved WAV: 32 bars spanning the WHOLE file, each the
  /// peak |sample| of its span as an integer 0–100. The file is read FROM DISK in bounded blocks, so a
  /// large WAV is never held in RAM. Null when there is no signal to shape: the file is unreadable, or one
  /// window or fewer of audio.
  /// </summary>
  public static string? WaveformOf(string wav) {
    // The sweep takes one frame every 6 frames (one per window) and keeps the loudest per bar.
    try {
      using FileStream stream = new(wav, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 65536, FileOptions.SequentialScan);
      if (stream.Length < PartWavWriter.HeaderBytes) { return null; }
      long frames = (stream.Length - PartWavWriter.HeaderBytes) / PartWavWriter.BlockAlign; // stereo 16-bit: 4 bytes/frame
      // This rounds up. 7 frames make 2 windows; 6 frames make 1, and that returns null.
      long expected = (frames + 5) / 6; // one window per 6 frames
      if (expected < 2) { return null; } // one window or less: nothing to shape
      const int Bins = 32;
      // 8000 windows (48000 frames) give 250 windows, 1500 frames, to a bar. The remainder of
      // expected / 32 falls past bin 31 and is left out.
      long binSize = Math.Max(1, expected / Bins);
      int[] peaks = new int[Bins];
      stream.Seek(PartWavWriter.HeaderBytes, SeekOrigin.Begin);
      // 98304 bytes is a whole number of 4-byte frames. Only the last short read can hold less,
      // and a trailing partial frame is skipped.
      byte[] buffer = new byte[4096 * 4 * 6]; // whole frames, a multiple of 24 bytes
      long frame = 0;
      int read;
      // ReadAtLeast with the full length keeps reading until the buffer is full or the stream
      // ends.
      while ((read = stream.ReadAtLeast(buffer, buffer.Length, throwOnEndOfStream: false)) > 0) {
        // The loop steps 4 bytes per frame, in step with the stereo 16-bit BlockAlign.
        for (int at = 0; at + 4 <= read; at += 4) {
          if (frame % 6 == 0) { // windows advance 6 frames; the first frame of each is sampled
            long window = frame / 6;
            long bin = window / binSize;
            if (bin < Bins) {
              short left = BinaryPrimitives.ReadInt16LittleEndian(buffer.AsSpan(at));
              short right = BinaryPrimitives.ReadInt16LittleEndian(buffer.AsSpan(at + 2));
              // The sum is in int, so -32768 + -32768 does not wrap.
              int level = Math.Abs((left + right) / 2); // mono mixdown, |s| ≤ 32768, widened
              if (level > peaks[bin]) { peaks[bin] = level; }
            }
          }
          frame++;
        }
      }
      List<int> levels = new(Bins);
      for (int bin = 0; bin < Bins; bin++) {
        long window = bin * binSize;
        // A window inside the file or an empty 0 bar.
        levels.Add(window < expected ? (int)Math.Round(peaks[bin] / 32767.0 * 100.0, MidpointRounding.ToEven) : 0);
      }
      return Waveform.Encode(levels);
    } catch (Exception exception) when (exception is IOException or UnauthorizedAccessException) {
      return null; // an unreadable WAV is an absent field, the sidecar's own convention
    }
  }

  /// <summary>True when the failure is the disk being full.</summary>
  public static bool IsDiskFull(Exception exception) {
    // The whole InnerException chain is searched, so a disk-full error wrapped by another
    // exception still counts.
    for (Exception? e = exception; e is not null; e = e.InnerException) {
      if (e.HResult is unchecked((int)0x80070070) or unchecked((int)0x80070027) or 28 /* ENOSPC */) { return true; }
    }
    return false;
  }
}
