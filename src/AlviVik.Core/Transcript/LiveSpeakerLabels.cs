namespace AlviVik.Core.Transcript;

/// Live-loop speaker labeler.
public static class LiveSpeakerLabels
{
    /// Assign speakers to a merged time list, each channel against its own turns.
    /// Positions without a label stay null.
    public static List<string?> Speakers(
        IReadOnlyList<AttributedSegment> merged,
        IReadOnlyList<SpeakerTurn> micTurns,
        IReadOnlyList<SpeakerTurn> systemTurns)
    {
        var speakers = new string?[merged.Count];
        void Apply(Channel channel, IReadOnlyList<SpeakerTurn> turns)
        {
            // Each channel is labeled only against its own turns. Labels are written back at the
            // segment's original merged index, so mixed mic and system order is kept.
            var idx = Enumerable.Range(0, merged.Count).Where(i => merged[i].Channel == channel).ToList();
            var labels = SpeakerAssignment.AssignBridgingGaps(
                idx.Select(i => merged[i].Segment).ToList(), turns);
            for (var k = 0; k < idx.Count; k++) speakers[idx[k]] = labels[k];
        }
        Apply(Channel.Mic, micTurns);
        Apply(Channel.System, systemTurns);
        return speakers.ToList();
    }
}
