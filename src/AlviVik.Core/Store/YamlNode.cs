/*
 * Models YAML values as nested records (text, boolean, number, a shared null, plain text,
 * sequences and ordered key/node pairs) that compare by value.
 */
using System.Collections.Generic;
using System.Linq;

namespace AlviVik.Core.Store;

public abstract record YamlNode
{
    public sealed record Str(string Value) : YamlNode;
    public sealed record Bool(bool Value) : YamlNode;
    public sealed record Float(double Value) : YamlNode;
    public sealed record Null : YamlNode
    {
        public static readonly Null Instance = new();
    }
    public sealed record Plain(string Value) : YamlNode;
    public sealed record Sequence(IReadOnlyList<YamlNode> Items) : YamlNode
    {
        /// <summary>
        /// Default record equality would compare the list references, so this compares items in
        /// order, recursing through nested nodes.
        /// </summary>
        public bool Equals(Sequence? other) =>
            other is not null && Items.SequenceEqual(other.Items);
        /// <summary>
        /// Hashing only the count is consistent with Equals, since equal lists always have equal
        /// lengths.
        /// </summary>
        public override int GetHashCode() => Items.Count;
    }
    public sealed record Mapping(IReadOnlyList<YamlPair> Pairs) : YamlNode
    {
        /// <summary>
        /// Pairs must match in order, so reordered keys are unequal.
        /// </summary>
        public bool Equals(Mapping? other) =>
            other is not null && Pairs.SequenceEqual(other.Pairs);
        public override int GetHashCode() => Pairs.Count;
    }
}

/// <summary>
/// One key and its node in a mapping the note header writes, in document order.
/// </summary>
public sealed record YamlPair(string Key, YamlNode Value);
