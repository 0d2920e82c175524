using System.Globalization;
using Avalonia.Media;
using AlviVik.Core.Store;
using AlviVik.Core.Transcript;

namespace AlviVik.Ui.ViewModels
{
    /// <summary>
    /// One block of a transcript as the views show it: its speaker chip and its words. The
    /// <see cref="Index"/> is the block's place in the transcript, the one SpeakerEdit addresses.
    /// </summary>
    public sealed class TranscriptBlock
    {
        private readonly IReadOnlyDictionary<int, string> _names;

        private TranscriptBlock(int index, TimedBlock block, IReadOnlyDictionary<int, string> names)
        {
            Index = index;
            Start = block.Start;
            Label = block.Speaker;
            // "speaker 12" gives 12. "speaker", "speaker x", "Speaker 2" and numbers too large for
            // an int give null, because the match is ordinal and case-sensitive.
            Speaker = Number(block.Speaker);
            Text = block.Text;
            _names = names;
        }

        public int Index { get; }

        /// <summary>The block's start time in the recording, when the transcript gives one.</summary>
        public double? Start { get; }

        /// <summary>The speaker tag as the transcript writes it ("speaker 2"), null when none.</summary>
        public string? Label { get; }

        /// <summary>The speaker's number, null when the tag names none.</summary>
        public int? Speaker { get; }

        public string Text { get; }

        /// <summary>The block as the transcript holds it, start time and tag included.</summary>
        public string Line =>
            (Start is { } start ? "[" + Timecode.Format(start) + "] " : "")
            + (Label is { } label ? "[" + label + "] " : "")
            + Text;

        /// <summary>
        /// True for any tag. ShowSpeakerChip is narrower and needs a numbered tag.
        /// </summary>
        public bool HasSpeaker => Label is not null;

        /// <summary>Only a numbered speaker can be named, so only it gets the chip.</summary>
        public bool ShowSpeakerChip => Speaker is not null;

        /// <summary>
        /// Empty when there is no number, so the binding shows nothing rather than a placeholder.
        /// </summary>
        public string SpeakerName => Speaker is { } number ? SpeakerNames.Label(number, _names) : "";

        /// <summary>A tag the transcript gave that isn't a numbered speaker, shown as it is.</summary>
        public string? GeneratedSpeakerLabel => Speaker is null ? Label : null;

        public bool HasGeneratedSpeakerLabel => GeneratedSpeakerLabel is not null;

        public IBrush? AccentBrush =>
            Speaker is { } number ? new SolidColorBrush(Palette.Wash(Palette.Speaker(number))) : null;

        public IBrush? HueForeground =>
            Speaker is { } number ? new SolidColorBrush(Palette.Speaker(number)) : null;

        public string WidgetText => Text;

        /// <summary>The transcript's blocks, named from <paramref name="names"/> where given.</summary>
        public static IReadOnlyList<TranscriptBlock> Parse(string transcript, IReadOnlyDictionary<int, string>? names)
        {
            ArgumentNullException.ThrowIfNull(transcript);
            // An empty map stands in for null, so SpeakerName never has to check.
            IReadOnlyDictionary<int, string> known = names ?? new Dictionary<int, string>();
            // The index is the block's position in the parsed list. SpeakerEdit addresses a block
            // by this position, so the order must not change.
            return TranscriptTimecodes.Parse(transcript)
                .Select((block, index) => new TranscriptBlock(index, block, known))
                .ToList();
        }

        /// <summary>"2 people"; empty for none, so callers can leave the part out.</summary>
        public static string SpeakerCount(int count) => count switch
        {
            <= 0 => "",
            1 => "1 person",
            _ => count.ToString(CultureInfo.CurrentCulture) + " people",
        };

        // "speaker 3" is speaker 3; any other tag names no number.
        private static int? Number(string? label) =>
            label is not null
            && label.StartsWith("speaker ", StringComparison.Ordinal)
            && label.Length > 8
            && label[8..].All(char.IsAsciiDigit)
            && int.TryParse(label[8..], NumberStyles.None, CultureInfo.InvariantCulture, out int number)
                ? number
                : null;
    }
}
