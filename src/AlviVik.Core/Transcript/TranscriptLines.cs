using System;
using System.Collections.Generic;
using System.Linq;
using AlviVik.Core.Text;

namespace AlviVik.Core.Transcript;

public static class ChannelExtensions
{
    /// <summary>
    /// Every channel other than Mic gets the "sys:" prefix.
    /// </summary>
    public static string SpeakerPrefix(this Channel channel) => channel switch
    {
        Channel.Mic => "mic:",
        _ => "sys:",
    };
}

/// <summary>A segment carrying the channel it was transcribed from — the merge's unit of input.</summary>
public readonly record struct AttributedSegment(Channel Channel, Segment Segment);

/// <summary>One displayed transcript row: a diarizer turn's text, its live render slot, and what the
/// settle timer knows about it (which channels heard it, whether it has settled).</summary>
public sealed record TranscriptLine(
    int Id,
    int? SpeakerNumber,
    double? Start,
    string Text,
    string? Slot = null,
    double? WordStart = null,
    double? End = null,
    IReadOnlySet<Channel>? Channels = null,
    bool Settled = false)
{
    /// <summary>The channels whose audio voted this row — empty for non-live rows.</summary>
    public IReadOnlySet<Channel> ChannelSet => Channels ?? new HashSet<Channel>();

    /// <summary>The live row as the wire layer sees it — its channels plus block-native timing.</summary>
    public LiveBlock? Block => Slot is null
        ? null
        : new LiveBlock(Slot, ChannelSet, WordStart ?? Start ?? 0, End ?? WordStart ?? Start ?? 0, Settled);

    /// <summary>
    /// Channels are compared as sets, since two distinct set instances with the same members must
    /// count as equal. The hash leaves out Channels and Settled, which stays consistent with this.
    /// </summary>
    public bool Equals(TranscriptLine? other) =>
        other is not null && Id == other.Id && SpeakerNumber == other.SpeakerNumber && Start == other.Start
        && Text == other.Text && Slot == other.Slot && WordStart == other.WordStart && End == other.End
        && Settled == other.Settled && ChannelSet.SetEquals(other.ChannelSet);

    public override int GetHashCode() => HashCode.Combine(Id, SpeakerNumber, Start, Text, Slot, WordStart, End);
}

/// <summary>
/// The display side of the live pipeline: line extraction, naming and settling — pure data
/// (the settle timer itself lives in <see cref="LiveSettle"/>).
/// </summary>
public static class TranscriptLines
{
    /// <summary>Diarizer turns as display lines: one row per consecutive run of same-speaker segments
    /// across any number of chunks, with per-channel settle info.</summary>
    public static List<TranscriptLine> Live(LiveTranscript transcript)
        => Lines(transcript.Merged, transcript.Speakers, Horizons(transcript));

    private static Dictionary<Channel, double> Horizons(LiveTranscript transcript) =>
        LiveSettle.Horizons(transcript.MicTurns, transcript.SystemTurns);

    private static List<TranscriptLine> Lines(
        IReadOnlyList<AttributedSegment> merged, IReadOnlyList<string> speakers,
        IReadOnlyDictionary<Channel, double> horizons)
    {
        // Numbers are handed out from 1 in order of each speaker string's first row, compared
        // ordinally.
        var numbers = new Dictionary<string, int>(StringComparer.Ordinal);
        var lines = new List<TranscriptLine>();
        Current? current = null;

        void Flush()
        {
            if (current is not { } c) return;
            var text = Transcript.FlatText(c.Segments);
            // A row whose text is empty is dropped before it gets a number, so Ids stay contiguous
            // and numbering skips it.
            if (text.Length == 0) return;
            int? number = null;
            if (c.Speaker is { } speaker)
            {
                if (!numbers.TryGetValue(speaker, out var n))
                {
                    n = numbers.Count + 1;
                    numbers[speaker] = n;
                }
                number = n;
            }
            lines.Add(new TranscriptLine(
                lines.Count, number, c.Start, text, c.Speaker, c.WordStart, c.End, c.Channels));
        }

        for (var segIndex = 0; segIndex < merged.Count; segIndex++)
        {
            // Segments beyond the speakers list get no speaker. Consecutive ones form one
            // unnumbered row.
            var speaker = segIndex < speakers.Count ? speakers[segIndex] : null;
            var entry = merged[segIndex];
            if (current is null || current.Speaker != speaker)
            {
                Flush();
                // Start is the run's first segment start, even when that segment is blank.
                current = new Current(speaker, entry.Segment.Start, entry.Segment);
            }
            else
            {
                current.Segments.Add(entry.Segment);
            }
            // Blank segments add to the text but neither vote a channel nor move WordStart or End.
            // A run of only blanks keeps both null.
            if (entry.Segment.Text.TrimWhitespaceAndNewlines().Length > 0)
            {
                current.Channels.Add(entry.Channel);
                current.WordStart = Math.Min(current.WordStart ?? entry.Segment.Start, entry.Segment.Start);
                current.End = Math.Max(current.End ?? entry.Segment.End, entry.Segment.End);
            }
        }
        Flush();

        // Settling comes after every row is built, because Newest looks across the whole list.
        var newest = LiveSettle.Newest(lines.Select(l => l.ChannelSet).ToList());
        for (var i = 0; i < lines.Count; i++)
            lines[i] = lines[i] with
                { Settled = LiveSettle.IsSettled(lines[i].End ?? 0, lines[i].ChannelSet, newest[i], horizons) };

        return lines;
    }

    /// <summary>Live lines from the phone note path — one speaker per channel.</summary>
    public static List<TranscriptLine> PhoneLive(LiveTranscript transcript) =>
        Lines(transcript.Merged, transcript.PhoneNoteSpeakers, Horizons(transcript));

    /// <summary>Names by speaker number, for lines whose live slot has a name.</summary>
    public static Dictionary<int, string> Names(IEnumerable<TranscriptLine> lines, IReadOnlyDictionary<string, string> slotNames)
    {
        var names = new Dictionary<int, string>();
        if (slotNames.Count == 0) return names;
        foreach (var (slot, number) in lines.Where(l => l.Slot is not null && l.SpeakerNumber is not null)
            .Select(l => (l.Slot, l.SpeakerNumber!.Value)))
        {
            // Rows whose slot has no name are skipped. A later row with the same number overwrites
            // an earlier name.
            if (slotNames.TryGetValue(slot!, out var name)) names[number] = name;
        }
        return names;
    }

    /// <summary>Rebuilds <see cref="TranscriptLine"/> views (no live slots) from a saved
    /// transcript's speaker-prefixed blocks.</summary>
    public static List<TranscriptLine> Saved(string text) => TranscriptTimecodes.Parse(text)
        .Select((block, index) =>
        {
            int? speaker = null;
            // The range check keeps the narrowing cast from wrapping.
            if (block.Speaker is { } raw
                && SwiftInt.Parse(string.Concat(raw.Characters().Skip("speaker ".Length))) is { } n
                && n is >= int.MinValue and <= int.MaxValue)
                speaker = (int)n;
            // Ids are block positions, and saved rows carry no slot.
            return new TranscriptLine(index, speaker, block.Start, block.Text);
        }).ToList();

    /// <summary>Distinct speaker numbers among these lines — how many voices the recording has.</summary>
    public static int SpeakerCount(IEnumerable<TranscriptLine> lines) =>
        lines.Where(l => l.SpeakerNumber is not null).Select(l => l.SpeakerNumber).Distinct().Count();

    private sealed class Current(string? speaker, double start, Segment first)
    {
        public string? Speaker { get; } = speaker;
        public double Start { get; } = start;
        public List<Segment> Segments { get; } = [first];
        public HashSet<Channel> Channels { get; } = [];
        public double? WordStart { get; set; }
        public double? End { get; set; }
    }
}
