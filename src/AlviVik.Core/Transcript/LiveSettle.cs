namespace AlviVik.Core.Transcript;

// When a frozen run's edge may be treated as final: never while the run is
// its channel's newest, and otherwise only once every channel that
// contributed to it has moved a margin past the edge.
public static class LiveSettle
{
    // How far behind the live point a frozen edge must sit before it is final.
    public const double MarginSeconds = 2.0;

    // The live edge of each channel — the end of its newest turn, in recording
    // seconds: the same clock the caller's boundaries are stamped with.
    public static Dictionary<Channel, double> Horizons(
        IReadOnlyList<SpeakerTurn> micTurns,
        IReadOnlyList<SpeakerTurn> systemTurns)
    {
        var horizons = new Dictionary<Channel, double>();
        // A channel with no turns gets no key, and IsSettled then keeps its edges open.
        if (micTurns.Count > 0) horizons[Channel.Mic] = micTurns.Max(t => t.End);
        if (systemTurns.Count > 0) horizons[Channel.System] = systemTurns.Max(t => t.End);
        return horizons;
    }

    // Whether a non-newest run's end edge is final: every contributing
    // channel's live point is at least the margin past the edge. A channel
    // with no live point yet keeps the edge open.
    public static bool IsSettled(
        double end,
        IReadOnlySet<Channel> channels,
        bool isNewestOnChannel,
        IReadOnlyDictionary<Channel, double> horizons)
    {
        // With no contributing channel the loop below would pass vacuously, so an empty set is
        // kept open here.
        if (isNewestOnChannel || channels.Count == 0) return false;
        foreach (var channel in channels)
        {
            // Written negated so a NaN edge or horizon fails and keeps the edge open. With horizon
            // 10.0, an edge at 8.0 settles but one at 8.5 does not.
            if (!horizons.TryGetValue(channel, out var horizon) || !(end <= horizon - MarginSeconds))
                return false;
        }
        return true;
    }

    // Per entry, whether it holds a channel that no later entry holds — i.e.
    // whether it is the newest on at least one of its channels.
    public static List<bool> Newest(IReadOnlyList<IReadOnlySet<Channel>> channels)
    {
        var later = new HashSet<Channel>();
        var result = new bool[channels.Count];
        // Walk from the last entry back, so later holds exactly the channels of entries after i.
        for (var i = channels.Count - 1; i >= 0; i--)
        {
            // An entry with an empty channel set is never newest, since every set is a superset of
            // the empty set.
            result[i] = !later.IsSupersetOf(channels[i]);
            later.UnionWith(channels[i]);
        }
        return [.. result];
    }
}
