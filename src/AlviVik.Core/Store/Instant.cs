using AlviVik.Core.Text;

namespace AlviVik.Core.Store;

/// <summary>
/// A timestamp: whole seconds since the Unix epoch plus a microsecond remainder.
/// </summary>
public readonly record struct Instant(long Seconds, int Microsecond = 0)
{
    /// <summary>Seconds between the Unix epoch and the Apple epoch, 2001-01-01 UTC.</summary>
    public const long AppleEpochOffset = 978_307_200;

    /// <summary>Python's <c>time.time()</c>-style seconds, which may carry a fraction.</summary>
    public static Instant FromSeconds(double value)
    {
        double whole = Math.Truncate(value);
        double fraction = value - whole;
        long s = (long)whole;
        // Rounding can reach a full second (0.9999996 gives 1_000_000) or fall below zero for
        // negative input. The two branches below keep Microsecond within 0..999_999.
        long small = (long)Math.Round(fraction * 1_000_000, MidpointRounding.ToEven);
        if (small >= 1_000_000)
        {
            s += 1;
            small -= 1_000_000;
        }
        else if (small < 0)
        {
            // Truncation moves negative values toward zero, so a second is borrowed here. For
            // example, -1.25 gives whole -1 and -250_000, which is stored as -2 and 750_000.
            s -= 1;
            small += 1_000_000;
        }
        return new Instant(s, (int)small);
    }

    /// <summary>The older apps' Apple-epoch clock (seconds since 2001-01-01 UTC).</summary>
    public static Instant FromAppleEpoch(double value) =>
        FromSeconds(value) with { Seconds = FromSeconds(value).Seconds + AppleEpochOffset };

    /// <summary>Seconds since the Unix epoch, as a floating point.</summary>
    public double TimeIntervalSince1970 => Seconds + Microsecond / 1_000_000.0;
}

/// <summary>The outcome of writing one note: its id, path and media, or an error.</summary>
public sealed record NoteWriterResult(
    string? NoteId,
    string? NotePath,
    string? Media,
    string? Video,
    string? Error)
{
    /// <summary>
    /// Only Error decides success; the other fields are null on failure.
    /// </summary>
    public bool Succeeded => Error is null;
}

/// <summary>
/// The seam between capture and the store.
/// </summary>
public static class NoteWriter
{
    /// <summary>
    /// Turns one captured file into a note in the capture store.
    /// </summary>
    public static NoteWriterResult Write(
        string storeRoot,
        string audio,
        string sidecar,
        string transcript,
        double startedAt,
        double durationSec,
        string recordingId,
        string engine,
        bool hasSystemChannel,
        TimeZoneInfo zone,
        string? video = null,
        Func<string, string?>? waveformProvider = null,
        IReadOnlyDictionary<int, string>? speakers = null)
    {
        // Missing or non-regular audio fails before the store layout is touched.
        if (Inbox.StatRegular(audio) is null)
        {
            return Failed($"no audio at {audio}");
        }

        var store = new Store(storeRoot) { WaveformProvider = waveformProvider };
        try
        {
            // IO and permission failures while preparing the layout come back as an error result
            // rather than an exception.
            store.EnsureLayout();
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
        {
            return Failed($"could not prepare {storeRoot}: {exception.Message}");
        }

        // The capture time keeps whole seconds only. Floor rounds negative values down, so -0.5
        // becomes -1 rather than 0.
        var captured = NoteTimestamp.Local(
            new Instant((long)Math.Floor(startedAt)),
            zone);
        string body = PythonText.Strip(transcript);
        string uuid = PythonText.Strip(recordingId);
        // This is checked before anything is written, because the id is allocated against this
        // value.
        if (uuid.Length == 0)
        {
            return Failed("source_uuid is required — it is the idempotency key");
        }
        string engineName, quality;
        // An empty transcript still yields a note, marked engine "none" and quality "pending".
        if (body.Length == 0)
        {
            engineName = "none";
            quality = "pending";
        }
        else
        {
            // An empty engine falls back to the default name.
            engineName = engine.Length == 0 ? "apple-speechanalyzer" : engine;
            quality = Transcript.EngineNames.LiveNoteQuality(engineName);
        }

        // The title is formatted with InvariantCulture, so its digits do not follow the current
        // culture.
        var note = new Note
        {
            Id = store.AllocateId(NoteId.MakeId(captured, "", zone), uuid),
            Type = "memo",
            Source = "hotkey",
            Captured = captured,
            Title = string.Create(
                System.Globalization.CultureInfo.InvariantCulture,
                $"Recording {captured.Year:D4}-{captured.Month:D2}-{captured.Day:D2} {captured.Hour:D2}:{captured.Minute:D2}"),
            SourceUuid = uuid,
            Engine = engineName,
            Quality = quality,
            DurationSec = durationSec,
            Channels = hasSystemChannel ? ["mic", "system"] : null,
            Speakers = SpeakerNames.Normalized(speakers ?? new Dictionary<int, string>()),
        };
        // Any validation problems are joined with "; " and nothing reaches disk.
        if (Note.Validate(note) is { Count: > 0 } problems)
        {
            return Failed(string.Join("; ", problems));
        }

        string path;
        try
        {
            // An empty transcript is passed as null.
            path = store.WriteNote(note, body.Length == 0 ? null : body, audio, video);
        }
        catch (Exception exception) when (exception is StoreException or IOException or UnauthorizedAccessException)
        {
            // The video scratch file is deleted even when the write fails. The inbox audio and
            // sidecar are left where they are.
            if (video is not null)
            {
                TryDelete(video);
            }
            return Failed(exception.Message);
        }

        // The copy is verified and the note names it; releasing the inbox file is all
        // that is left, and a failure to release it must not lose what has landed.
        Drain(audio, sidecar, note.Media is { } media ? Path.Combine(store.Root, media) : null);

        // The capture scratch goes as soon as the note has landed.
        if (video is not null)
        {
            TryDelete(video);
        }

        return new NoteWriterResult(note.Id, path, note.Media, note.Video, null);
    }

    private static NoteWriterResult Failed(string message) =>
        new(null, null, null, null, message);

    private static void TryDelete(string path)
    {
        try
        {
            File.Delete(path);
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
        {
        }
    }

    /// <summary>
    /// Deletes an inbox audio file and its sidecar once the vault holds a verified
    /// copy of the audio.
    /// </summary>
    public static string? Drain(string audio, string? sidecar, string? landed)
    {
        // Returns null once the audio is released, otherwise a message. No early return deletes
        // anything.
        if (landed is null)
        {
            return "the note recorded no media file";
        }
        (long Size, long, long) copy;
        if (Inbox.StatRegular(landed) is var copyStat && copyStat is not null)
        {
            copy = copyStat.Value;
        }
        else
        {
            return $"no copy at {landed}";
        }
        (long Size, long, long) file;
        if (Inbox.StatRegular(audio) is var fileStat && fileStat is not null)
        {
            file = fileStat.Value;
        }
        else
        {
            return $"{audio} is no longer readable";
        }
        // Only the size is compared; equal lengths are enough to release the inbox file.
        if (copy.Size != file.Size)
        {
            return $"{landed} is a different size";
        }
        try
        {
            File.Delete(audio);
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
        {
            return exception.Message;
        }
        // The sidecar goes only after the audio is deleted. A failure to delete it is ignored and
        // the result is still null.
        if (sidecar is not null && File.Exists(sidecar))
        {
            TryDelete(sidecar);
        }
        return null;
    }

    /// <summary>Re-writes a note's transcript. Returns false if the note is gone or the write fails.</summary>
    public static bool RewriteTranscript(
        string noteId,
        string storeRoot,
        string transcript,
        string? engine = null,
        string? quality = null,
        IReadOnlyList<string>? vocabulary = null,
        IReadOnlyDictionary<int, string>? speakers = null)
    {
        var store = new Store(storeRoot);
        var note = store.NoteById(noteId);
        if (note is null)
        {
            return false;
        }
        if (engine is not null)
        {
            note.Engine = engine;
        }
        if (quality is not null)
        {
            note.Quality = quality;
        }
        if (vocabulary is not null)
        {
            // Copied, so later changes to the caller's list do not reach the note.
            note.Vocabulary = [.. vocabulary];
        }
        // Speakers are always replaced, so null clears them. A null engine, quality or vocabulary
        // instead keeps the note's current value.
        note.Speakers = new SortedDictionary<int, string>(speakers?.ToDictionary(e => e.Key, e => e.Value) ?? []);
        try
        {
            store.WriteNote(note, transcript, null, null);
            return true;
        }
        catch (Exception exception) when (exception is StoreException or IOException or UnauthorizedAccessException)
        {
            return false;
        }
    }

    /// <summary>Renames a note's speakers. The note keeps its other sidecar values. Returns false if the note is gone or the write fails.</summary>
    public static bool SetSpeakers(
        string noteId,
        string storeRoot,
        IReadOnlyDictionary<int, string> speakers)
    {
        var store = new Store(storeRoot);
        var note = store.NoteById(noteId);
        if (note is null)
        {
            return false;
        }
        note.Speakers = SpeakerNames.Normalized(speakers);
        try
        {
            store.WriteNote(note, null, null, null);
            return true;
        }
        catch (Exception exception) when (exception is StoreException or IOException or UnauthorizedAccessException)
        {
            return false;
        }
    }
}

/// <summary>
/// A double written the way Python's repr writes it, with YAML's spellings for NaN
/// and the infinities, including the <c>2.0667348105697965e+32</c> shape in the fixture.
/// The shortest round-trip digits from the "R" format are repositioned into Python's
/// fixed/scientific layout.
/// </summary>
public static class PythonFloat
{
    public static string Repr(double value)
    {
        if (double.IsNaN(value))
        {
            return ".nan";
        }
        if (double.IsInfinity(value))
        {
            return value > 0 ? ".inf" : "-.inf";
        }

        // Negative zero counts as negative, so it prints as "-0.0".
        bool negative = value < 0 || (value == 0 && double.IsNegative(value));
        double magnitude = Math.Abs(value);

        // "R" gives the shortest round-trip digits, possibly with an exponent such as E+32, which
        // is split off below.
        string significand = magnitude.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        int exponent = 0;
        int e = significand.IndexOfAny(['E', 'e']);
        if (e >= 0)
        {
            exponent = int.Parse(
                significand[(e + 1)..],
                System.Globalization.NumberStyles.AllowLeadingSign,
                System.Globalization.CultureInfo.InvariantCulture);
            significand = significand[..e];
        }
        var digits = new List<char>();
        int decimalPoint = 0;
        bool seenPoint = false;
        foreach (char c in significand)
        {
            if (c == '.')
            {
                seenPoint = true;
                continue;
            }
            digits.Add(c);
            if (!seenPoint)
            {
                decimalPoint++;
            }
        }
        // decimalPoint is the digit-count left of the point at the scientific exponent; shift by the explicit exponent.
        int point = decimalPoint + exponent;
        // Leading zeros move the point left. "0.001" gives digits 0001 with one digit before the
        // point, which leaves "1" at point -2.
        while (digits.Count > 0 && digits[0] == '0')
        {
            digits.RemoveAt(0);
            point--;
        }
        // Trailing zeros carry no value once the point is fixed, so 100 becomes "1" at point 3.
        while (digits.Count > 0 && digits[^1] == '0')
        {
            digits.RemoveAt(digits.Count - 1);
        }
        // Only a zero value leaves no digits.
        if (digits.Count == 0)
        {
            return negative ? "-0.0" : "0.0";
        }

        string prefix = negative ? "-" : "";
        string shortest = new(digits.ToArray());

        // Python uses scientific when adjusted exponent < -4 or >= 16 (shortest digits).
        // point is the number of digits before the decimal point; adjusted exponent = point - 1.
        if (point <= -4 || point > 16)
        {
            string mantissa = shortest.Length == 1 ? shortest[0] + ".0" : shortest[0] + "." + shortest[1..];
            // The fixture value gives digits 20667348105697965 at point 33, so the exponent is 32
            // and is written "e+32". D2 pads small exponents to two digits, as in "e-05".
            int expFinal = point - 1;
            string sign = expFinal < 0 ? "-" : "+";
            string body = prefix + mantissa + "e" + sign + Math.Abs(expFinal).ToString("D2", System.Globalization.CultureInfo.InvariantCulture);
            if (!body.Contains('.', StringComparison.Ordinal) && body.Contains('e', StringComparison.Ordinal))
            {
                body = body.Replace("e", ".0e", StringComparison.Ordinal);
            }
            return body;
        }
        if (point <= 0)
        {
            // For example, 0.001 at point -2 gives "0." + "00" + "1".
            return prefix + "0." + new string('0', -point) + shortest;
        }
        if (point >= shortest.Length)
        {
            // Whole numbers get ".0": digits "1" at point 3 give "100.0".
            return prefix + shortest + new string('0', point - shortest.Length) + ".0";
        }
        // For example, 12.5 gives digits "125" at point 2, split into "12" and "5".
        return prefix + shortest[..point] + "." + shortest[point..];
    }
}
