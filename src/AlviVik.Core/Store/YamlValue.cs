namespace AlviVik.Core.Store;

/// <summary>
/// A parsed YAML value, shaped after the Python loader's results: plain text scalars are
/// <see cref="Str"/>, typed scalars are <see cref="Int"/>, <see cref="Float"/>, <see cref="Bool"/>,
/// <see cref="Null"/> and <see cref="Timestamp"/>, and containers are <see cref="Sequence"/> and
/// <see cref="Mapping"/>.
/// <para>
/// Truthiness follows Python's <c>bool(value)</c> (empty <see cref="Str"/> and empty containers
/// are falsy); <see cref="PythonStr"/> is <c>str(value)</c> (<c>None</c> for null, floats via
/// <see cref="PythonFloat"/>); nested lookup is <c>cfg.get("app", {}).get("theme", {})</c>-style.
/// </para>
/// </summary>
public abstract record YamlValue
{
    /// <summary>
    /// The value of key <paramref name="key"/> in a <see cref="Mapping"/>, else <c>null</c> for a
    /// non-mapping or an absent key. Duplicate keys resolve last-one-wins, as a Python dict does.
    /// </summary>
    public YamlValue? this[string key] =>
        this is Mapping mapping
            ? mapping.Pairs.LastOrDefault(pair => pair.Key == key)?.Value
            : null;

    /// <summary>Python's <c>str(value)</c>; <c>None</c> for null, capitalized <c>True</c>/<c>False</c>.</summary>
    public string PythonStr => this switch
    {
        Str value => value.Value,
        Int value => value.Value,
        Float value => PythonFloat.Repr(value.Value),
        Bool value => value.Value ? "True" : "False",
        Null => "None",
        Timestamp value => value.Value.HasTime ? value.Value.IsoFormat(' ') : value.Value.IsoFormat('T'),
        _ => ""
    };

    /// <summary>Python <c>bool(value)</c>.</summary>
    public bool IsTruthy => this switch
    {
        Str value => value.Value.Length > 0,
        Int value => value.Value != "0",
        Float value => value.Value != 0.0,
        Bool value => value.Value,
        Null => false,
        // A timestamp is a date object — always truthy.
        Timestamp => true,
        Sequence seq => seq.Items.Count > 0,
        Mapping map => map.Pairs.Count > 0,
        _ => false
    };

    /// <summary>
    /// The value re-emitted as the nearest <see cref="YamlNode"/> (scalars, sequences, mappings).
    /// A <see cref="Timestamp"/> becomes a plain node holding its ISO text.
    /// </summary>
    public YamlNode ReemitNode => this switch
    {
        Str value => new YamlNode.Str(value.Value),
        Int value => new YamlNode.Plain(value.Value),
        Float value => new YamlNode.Float(value.Value),
        Bool value => new YamlNode.Bool(value.Value),
        Null => YamlNode.Null.Instance,
        // str(datetime) — space separator when a time part is present.
        Timestamp value => new YamlNode.Plain(value.Value.HasTime
            ? value.Value.IsoFormat(' ') : value.Value.IsoFormat('T')),
        Sequence value => new YamlNode.Sequence(value.Items.Select(item => item.ReemitNode).ToList()),
        Mapping value => new YamlNode.Mapping(value.Pairs
            .Select(pair => new YamlPair(pair.Key, pair.Value.ReemitNode)).ToList()),
        _ => throw new InvalidOperationException()
    };

    /// <summary>Text scalar — Python's <c>str</c>.</summary>
    public sealed record Str(string Value) : YamlValue;

    /// <summary><c>!!int</c> — the literal source text, not canonicalized.</summary>
    public sealed record Int(string Value) : YamlValue;

    /// <summary><c>!!float</c> — Python <c>float</c>.</summary>
    public sealed record Float(double Value) : YamlValue;

    /// <summary><c>!!bool</c> — Python <c>bool</c>.</summary>
    public sealed record Bool(bool Value) : YamlValue;

    /// <summary><c>!!null</c> — Python <c>None</c>.</summary>
    public sealed record Null : YamlValue
    {
        /// <summary>
        /// Null has no fields, so every Null instance compares equal; this shared instance spares
        /// allocations, and equality never depends on using it.
        /// </summary>
        public static readonly Null Instance = new();
    }

    /// <summary><c>!!timestamp</c> — a date or date-time value.</summary>
    public sealed record Timestamp(NoteTimestamp Value) : YamlValue;

    /// <summary><c>!!seq</c> — Python <c>list</c>.</summary>
    public sealed record Sequence(IReadOnlyList<YamlValue> Items) : YamlValue
    {
        // Python `==` on lists is recursive and order-sensitive; the coarse hash is acceptable.
        public bool Equals(Sequence? other) =>
            other is not null && Items.SequenceEqual(other.Items);
        /// <summary>
        /// Hashing by count stays consistent with the element-wise Equals, because equal sequences
        /// always have equal counts. Sequences of the same length share a hash.
        /// </summary>
        public override int GetHashCode() => Items.Count;
    }

    /// <summary><c>!!map</c> — Python <c>dict</c>, insertion order, string keys.</summary>
    public sealed record Mapping(IReadOnlyList<YamlPairValue> Pairs) : YamlValue
    {
        /// <summary>
        /// Overrides record equality, which would otherwise compare the Pairs list by reference.
        /// Comparison is pair by pair in order, so the same pairs in another order, or with an
        /// extra duplicate key, do not compare equal.
        /// </summary>
        public bool Equals(Mapping? other) =>
            other is not null && Pairs.SequenceEqual(other.Pairs);
        /// <summary>
        /// Same count-based hash as Sequence, consistent with Equals since equal pair lists have
        /// the same length.
        /// </summary>
        public override int GetHashCode() => Pairs.Count;
    }
}

/// <summary>YAML document failure carrying the zero-based line.</summary>
public sealed class YamlParseException(string message, int line) : Exception(message)
{
    public int Line { get; } = line;

    /// <summary>The message prefixed with the one-based line, e.g. <c>"YAML line 2: ..."</c>.</summary>
    public string Description => $"YAML line {Line + 1}: {Message}";
}
