namespace AlviVik.Core.Transcript;

// Replays a participant's moves over one channel's turns: each move on that
// channel cuts its span out of every turn it overlaps and lays its own turn
// there. Moves apply in order, so a later one wins where spans overlap.
public static class SpeakerOverrides
{
    public static IReadOnlyList<SpeakerTurn> Apply(
        IReadOnlyList<SpeakerTurn> turns,
        IReadOnlyList<LiveSpeakerOverrides.Move> moves,
        Channel channel)
    {
        ArgumentNullException.ThrowIfNull(turns);
        ArgumentNullException.ThrowIfNull(moves);

        // Only non-empty moves made on this channel count.
        bool Applies(LiveSpeakerOverrides.Move move) =>
            move.Channels.Contains(channel) && move.End > move.Start;

        // When no move applies, the caller's own list is returned rather than a copy.
        if (!moves.Any(Applies)) return turns;

        var result = turns.ToList();
        foreach (var move in moves.Where(Applies))
        {
            var next = new List<SpeakerTurn>(result.Count + 2);
            foreach (var turn in result)
            {
                // The comparisons are strict, so a turn that only touches the move's edge is kept
                // whole.
                if (!(turn.End > move.Start && turn.Start < move.End))
                {
                    next.Add(turn);
                    continue;
                }
                // Turn 0–10 under move 3–5 leaves 0–3 and 5–10, and the move adds 3–5.
                if (turn.Start < move.Start) next.Add(new SpeakerTurn(turn.Speaker, turn.Start, move.Start));
                if (turn.End > move.End) next.Add(new SpeakerTurn(turn.Speaker, move.End, turn.End));
            }
            next.Add(new SpeakerTurn(move.Target, move.Start, move.End));
            result = next;
        }

        // OrderBy is stable, so turns with equal starts keep the order they were laid in.
        return result.OrderBy(t => t.Start).ToList();
    }
}
