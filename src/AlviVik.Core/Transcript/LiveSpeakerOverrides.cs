using AlviVik.Core.Text;

namespace AlviVik.Core.Transcript;

// The edits a participant makes to speakers during a recording, kept apart
// from the streaming labeller's own output. Keys are slot ids — bare channel
// slots ("Mic-1") or "user:N" for participant-created slots.
//
// Two operations:
//   • RENAME sets a slot's name in Names.
//   • MOVE appends a row to Moves, reassigning a block's span to a slot.
// Either one marks the slot as decided (see ProtectedSlots).
//
// Rows carry the channel(s) of the block they were made on. Last writer
// wins when ranges overlap.
public sealed record LiveSpeakerOverrides
{
    // Prefix of the slots a participant creates.
    public const string UserPrefix = "user:";

    public IReadOnlyDictionary<string, string> Names { get; init; } = new Dictionary<string, string>();
    public IReadOnlyList<Move> Moves { get; init; } = [];

    public bool IsEmpty => Names.Count == 0 && Moves.Count == 0;

    // Slots this user has decided — a live block carrying one is protected.
    public IReadOnlySet<string> ProtectedSlots =>
        new HashSet<string>(Names.Keys.Concat(Moves.Select(m => m.Target)), StringComparer.Ordinal);

    // Set the name of a slot; a name that is blank after trimming drops the
    // entry outright.
    public LiveSpeakerOverrides SetName(string name, string slot)
    {
        var trimmed = SwiftText.TrimWhitespaceAndNewlines(name);
        var names = new Dictionary<string, string>(Names, StringComparer.Ordinal);
        if (trimmed.Length == 0) names.Remove(slot); else names[slot] = trimmed;
        return this with { Names = names };
    }

    // Move a block's span to a slot — an existing one, or a fresh "user:N"
    // named by the target. Moving a block to the slot it already has changes
    // nothing.
    public (LiveSpeakerOverrides Overrides, string SlotId) MoveLine(LiveBlock block, Target target)
    {
        ArgumentNullException.ThrowIfNull(block);

        string slotId;
        var o = this;
        switch (target)
        {
            // This guard must come before the general Slot case. Returning early appends no row,
            // so the move neither protects the slot nor overrides anything.
            case Target.Slot s when s.Id == block.Slot:
                return (this, s.Id);
            case Target.Slot s:
                slotId = s.Id;
                break;
            case Target.New n:
                // N is one past the count of decided "user:" slots, read before this move is
                // recorded. With user:1 and user:2 decided, the new slot is user:3.
                slotId = UserPrefix + (ProtectedSlots.Count(s => s.StartsWith(UserPrefix, StringComparison.Ordinal))
                                       + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
                // If the name is blank, no Names entry is made, but the move appended below still
                // marks the slot as decided.
                o = SetName(n.Name, slotId);
                break;
            default:
                throw new ArgumentException("unknown target", nameof(target));
        }

        // Appended last, so Apply replays it after every earlier row and it wins where spans
        // overlap.
        var moves = o.Moves.Append(new Move(block.Channels, block.Start, block.End, slotId)).ToList();
        return (o with { Moves = moves }, slotId);
    }

    // A participant move: the time span it was applied to (its block), the
    // channels that block belonged to, and where it went.
    public sealed record Move(
        IReadOnlySet<Channel> Channels,
        double Start,
        double End,
        string Target)
    {
        /// <summary>
        /// Record equality would compare the channel sets by reference, so ChannelSets decides set
        /// equality instead. GetHashCode must stay consistent with this.
        /// </summary>
        public bool Equals(Move? other) =>
            other is not null
            && ChannelSets.Same(Channels, other.Channels)
            && Start.Equals(other.Start)
            && End.Equals(other.End)
            && Target == other.Target;

        public override int GetHashCode() =>
            HashCode.Combine(ChannelSets.Hash(Channels), Start, End, Target);
    }

    // Where a moved line goes: a slot that already exists, or a new one to name.
    public abstract record Target
    {
        public sealed record Slot(string Id) : Target;
        public sealed record New(string Name) : Target;
    }
}
