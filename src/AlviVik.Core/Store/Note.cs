/*
 * Converts a markdown note between an object and text that opens with a YAML frontmatter block
 * fenced by "---" lines, and checks fields against fixed vocabularies. FromMarkdown parses the
 * frontmatter into typed fields. When a value had a YAML type the field cannot hold, it records
 * the node to re-emit together with a canonical string of what the field was read as. ToMarkdown
 * writes keys in a fixed order and reuses a recorded node only while the field's current canonical
 * string still matches, so untouched odd values survive a round trip and edited ones are written
 * fresh. Validate only reports problems; neither conversion calls it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using AlviVik.Core.Text;

namespace AlviVik.Core.Store;

/// <summary>The shared markdown-note type (`Store/Note.swift`).</summary>
public sealed class Note
{
    // vocabulary -- one source of truth, every engine validates against it
    public static readonly string[] Types = { "daily", "meeting", "memo", "screen-session" };
    /// <summary>
    /// Validate checks membership with exact, case-sensitive string equality against these arrays.
    /// </summary>
    public static readonly string[] Sources = { "email", "hotkey", "inbox", "voice-memos" };
    public static readonly string[] Qualities = { "apple", "nemotron", "pending", "verified" };
    public static readonly string[] ChannelNames = { "mic", "system" };

    /// <summary>
    /// Required members must be set when the object is created; FromMarkdown fills them all from
    /// frontmatter keys.
    /// </summary>
    public required string Id { get; set; }
    public required string Type { get; set; }
    public required string Source { get; set; }
    /// <summary>
    /// Always written fresh in ISO form with a 'T' separator and never taken from Preserved.
    /// </summary>
    public required NoteTimestamp Captured { get; set; }
    public required string Title { get; set; }
    public required string SourceUuid { get; set; }
    public required string Engine { get; set; }
    public required string Quality { get; set; }
    /// <summary>
    /// Null means ToMarkdown omits the key unless a preserved node still matches.
    /// </summary>
    public double? DurationSec { get; set; }

    /// <summary>
    /// For these four strings, null omits the key on write, while an empty string is written as an
    /// empty value.
    /// </summary>
    public string Transcript { get; set; }
    public string Media { get; set; }
    public string Video { get; set; }
    public string Waveform { get; set; }
    /// <summary>
    /// Null omits the key, but an empty list is written as an empty sequence, because their
    /// canonical forms differ ("absent" versus "l:").
    /// </summary>
    public List<string> Channels { get; set; }

    /// <summary>
    /// Always written, even when false; on read it is the truthiness of the value, or false when
    /// the key is absent.
    /// </summary>
    public bool Distilled { get; set; }
    public string Summary { get; set; } = "";
    /// <summary>
    /// These four lists are omitted when empty and read back as empty when absent, so empty and
    /// absent are indistinguishable after a round trip.
    /// </summary>
    public List<string> Projects { get; set; } = new();
    public List<string> People { get; set; } = new();
    public List<string> Topics { get; set; } = new();
    public List<string> Vocabulary { get; set; } = new();

    /// <summary>speaker number -> name; numbers are file-local.</summary>
    public SortedDictionary<int, string> Speakers { get; set; } = new();
    /// <summary>
    /// Each item is emitted through its own Node; the key is omitted when the list is empty.
    /// </summary>
    public List<ActionItem> ActionItems { get; set; } = new();
    /// <summary>
    /// Everything after the closing frontmatter fence, minus one leading blank line.
    /// </summary>
    public string Body { get; set; } = "";

    /// <summary>Values the schema reads whose Swift type couldn't hold the original (`Note.Preserved`).</summary>
    public Dictionary<string, PreservedValue> Preserved { get; set; } = new();

    /// <summary>
    /// Passed by ref so WritePreserved appends to the same pair list, which fixes the emitted key
    /// order.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    private struct EmitState
    {
        public Note owner;
        public List<YamlPair> meta;
    }

    /// <summary>
    /// Passed by ref to the parse helpers so they can record preserved entries; the finished
    /// dictionary becomes the note's Preserved.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    private struct ParseState
    {
        public YamlValue meta;
        public Dictionary<string, PreservedValue> preserved;
    }

    // canonical forms for change detection; the strings the ORIGINAL document
    // parses to, whatever YAML type it had

    internal static string Canon(string value) => value is null ? "absent" : "s:" + value;

    /// <summary>
    /// The "f:" prefix keeps a number from ever equalling a string canon, and null gives "absent",
    /// so a cleared duration no longer matches a preserved float.
    /// </summary>
    internal static string Canon(double? value) => value is { } d ? "f:" + PythonFloat.Repr(d) : "absent";

    /// <summary>
    /// Never "absent": an empty dictionary gives "m:". Entries are sorted by key, so
    /// {2:"Bo",1:"Al"} gives "m:1=Al\n2=Bo".
    /// </summary>
    internal static string CanonSpeakers(IReadOnlyDictionary<int, string> value) =>
        "m:" + string.Join("\n", value.OrderBy(e => e.Key).Select(e => $"{e.Key}={e.Value}"));

    /// <summary>
    /// Each entry is prefixed with its SwiftText.CharacterCount length, so ["a,b"] gives "l:3:a,b"
    /// while ["a","b"] gives "l:1:a,1:b" and the two cannot collide.
    /// </summary>
    internal static string Canon(List<string> value) =>
        value is null ? "absent" : "l:" + string.Join(",", value.Select(v => $"{SwiftText.CharacterCount(v)}:{v}"));

    /// <summary>Preserved value for <paramref name="key"/> if (and only if) the field's surviving string still round-trips; else a fresh write of <paramref name="fresh"/> (callers pass null to omit the key, e.g. absent optional fields).</summary>
    private void WritePreserved(string key, string canon, YamlNode fresh, ref EmitState state)
    {
        // The preserved node wins only on an exact canonical match; any edit to the field falls
        // through to the fresh node.
        if (Preserved.TryGetValue(key, out PreservedValue pv) && pv.Canon == canon)
        {
            state.meta.Add(new YamlPair(key, pv.Node));
            return;
        }
        // With no match and a null fresh node, the key is left out entirely.
        if (fresh is not null)
        {
            state.meta.Add(new YamlPair(key, fresh));
        }
    }

    /// <summary>
    /// Builds frontmatter pairs in a fixed key order and returns "---\n", the YAML, "\n---\n\n",
    /// then Body. This is the shape FromMarkdown expects.
    /// </summary>
    public string ToMarkdown()
    {
        EmitState state = default;
        state.owner = this;
        state.meta = new List<YamlPair>();
        WritePreserved("id", Canon(Id), new YamlNode.Str(Id), ref state);
        WritePreserved("type", Canon(Type), new YamlNode.Str(Type), ref state);
        WritePreserved("source", Canon(Source), new YamlNode.Str(Source), ref state);
        // Captured bypasses WritePreserved, so its original YAML form is not kept.
        state.meta.Add(new YamlPair("captured", new YamlNode.Str(Captured.IsoFormat('T'))));
        WritePreserved("title", Canon(Title), new YamlNode.Str(Title), ref state);
        WritePreserved("source_uuid", Canon(SourceUuid), new YamlNode.Str(SourceUuid), ref state);
        WritePreserved("engine", Canon(Engine), new YamlNode.Str(Engine), ref state);
        WritePreserved("quality", Canon(Quality), new YamlNode.Str(Quality), ref state);
        state.meta.Add(new YamlPair("distilled", new YamlNode.Bool(Distilled)));
        WritePreserved("summary", Canon(Summary), new YamlNode.Str(Summary), ref state);
        WritePreserved("duration_sec", Canon(DurationSec), DurationSec is double d ? new YamlNode.Float(d) : null, ref state);
        WritePreserved("transcript", Canon(Transcript), Transcript == null ? null : new YamlNode.Str(Transcript), ref state);
        WritePreserved("media", Canon(Media), Media == null ? null : new YamlNode.Str(Media), ref state);
        WritePreserved("video", Canon(Video), Video == null ? null : new YamlNode.Str(Video), ref state);
        WritePreserved("waveform", Canon(Waveform), Waveform == null ? null : new YamlNode.Str(Waveform), ref state);
        WritePreserved("channels", Canon(Channels), Channels == null ? null : new YamlNode.Sequence(Channels.Select(c => (YamlNode)new YamlNode.Str(c)).ToList()), ref state);
        // These lists are always written as fresh string sequences; FromMarkdown never preserves
        // them.
        foreach ((string name, List<string> vals) in new[] { ("projects", Projects), ("people", People), ("topics", Topics), ("vocabulary", Vocabulary) })
        {
            if (vals.Count > 0)
            {
                state.meta.Add(new YamlPair(name, new YamlNode.Sequence(vals.Select(v => (YamlNode)new YamlNode.Str(v)).ToList())));
            }
        }
        // FromMarkdown records the canon of an empty dictionary for unreadable speakers, so the
        // original node is written back for as long as Speakers stays empty.
        if (Preserved.TryGetValue("speakers", out PreservedValue pvs) && pvs.Canon == CanonSpeakers(Speakers))
        {
            state.meta.Add(new YamlPair("speakers", pvs.Node));
        }
        else if (Speakers.Count > 0)
        {
            state.meta.Add(new YamlPair("speakers", new YamlNode.Mapping(
                Speakers.Select(s => new YamlPair(s.Key.ToString(System.Globalization.CultureInfo.InvariantCulture), new YamlNode.Str(s.Value))).ToList())));
        }
        if (ActionItems.Count > 0)
        {
            state.meta.Add(new YamlPair("action_items", new YamlNode.Sequence(ActionItems.Select(ai => ai.Node).ToList())));
        }
        string doc = YamlEmit.Document(state.meta);
        // Trailing newlines are stripped so that exactly one newline precedes the closing fence.
        while (doc.EndsWith('\n'))
        {
            doc = doc[..^1];
        }
        return "---\n" + doc + "\n---\n\n" + Body;
    }

    /// <summary>Read a note back off disk (`Note.fromMarkdown(_:)`).</summary>
    public static Note FromMarkdown(string text)
    {
        // The text must begin exactly with "---\n"; a leading carriage-return line ending or any
        // other prefix is rejected.
        if (!text.StartsWith("---\n", StringComparison.Ordinal))
        {
            throw NoteException.NoFrontmatter();
        }
        // The search starts at index 4, so "---\n---\n" finds no closing fence (its newline sits
        // at index 3) and an empty frontmatter block is rejected.
        int close = text.IndexOf("\n---\n", 4, StringComparison.Ordinal);
        if (close < 0)
        {
            throw NoteException.NoFrontmatter();
        }
        // The YAML lies between the opening fence and the closing match; for "---\na:
        // 1\n---\n\nhi", close is 8, giving "a: 1" and body "\nhi".
        string rawYaml = text.Substring(4, close - 4);
        string body = text[(close + 5)..];
        // Only one leading newline is dropped, mirroring the blank line ToMarkdown writes; further
        // blank lines stay in the body.
        if (body.StartsWith('\n'))
        {
            body = body[1..];
        }
        ParseState state = default;
        try
        {
            // Parser failures are rethrown as NoteException carrying the parser's description.
            state.meta = YamlParse.Mapping(rawYaml);
        }
        catch (YamlParseException e)
        {
            throw new NoteException(e.Description);
        }
        state.preserved = new Dictionary<string, PreservedValue>();

        // The indexer yields null only for an absent key, so captured is checked before any other
        // required key and its error is reported first.
        YamlValue capturedNode = state.meta["captured"] ?? throw NoteException.MissingKey("captured");
        // A string goes through ParseIso, and a date-only timestamp is moved to midnight; any
        // other YAML type is rejected.
        NoteTimestamp captured = capturedNode switch
        {
            YamlValue.Str cs => NoteTimestamp.ParseIso(cs.Value),
            YamlValue.Timestamp ctt => ctt.Value.HasTime ? ctt.Value : ctt.Value.AtMidnight(),
            _ => throw NoteException.BadType("captured", "must be a timestamp or an ISO-8601 string"),
        };
        string id = RequiredScalar("id", ref state);
        string type = RequiredScalar("type", ref state);
        string source = RequiredScalar("source", ref state);
        string title = RequiredScalar("title", ref state);
        string sourceUuid = RequiredScalar("source_uuid", ref state);
        string engine = RequiredScalar("engine", ref state);
        string quality = RequiredScalar("quality", ref state);
        string summary = "";
        // Falsy values leave Summary empty and are not preserved; a truthy non-string scalar is
        // stringified and preserved.
        if (state.meta["summary"] is { } sv && sv.IsTruthy)
        {
            if (sv is YamlValue.Str ss)
            {
                summary = ss.Value;
            }
            else if (sv is YamlValue.Sequence or YamlValue.Mapping)
            {
                throw NoteException.BadType("summary", "must be a scalar");
            }
            else
            {
                state.preserved["summary"] = new PreservedValue(sv.ReemitNode, Canon(sv.PythonStr));
                summary = sv.PythonStr;
            }
        }
        double? durationSec = null;
        // A float is used directly and not preserved. An integer is converted and preserved; any
        // other scalar leaves DurationSec null but is still preserved with canon "absent", so it
        // survives while the duration stays null.
        if (state.meta["duration_sec"] is { } dv && dv is not YamlValue.Null)
        {
            if (dv is YamlValue.Float df)
            {
                durationSec = df.Value;
            }
            else
            {
                if (dv is YamlValue.Int di && SwiftDouble.TryParse(di.Value, out double dd))
                {
                    durationSec = dd;
                }
                state.preserved["duration_sec"] = new PreservedValue(dv.ReemitNode, Canon(durationSec));
            }
        }
        List<string> channels = null;
        if (state.meta["channels"] is { } chv && chv is not YamlValue.Null)
        {
            if (chv is YamlValue.Sequence cseq)
            {
                channels = cseq.Items.Select(i => i.PythonStr).ToList();
                // A sequence is preserved only if some item was not a string; all-string lists are
                // rewritten fresh.
                if (cseq.Items.Any(i => i is not YamlValue.Str))
                {
                    state.preserved["channels"] = new PreservedValue(new YamlNode.Sequence(cseq.Items.Select(i => i.ReemitNode).ToList()), Canon(channels));
                }
            }
            else
            {
                // A single scalar becomes a one-element list and is preserved, so an untouched
                // note writes the scalar back rather than a sequence.
                channels = new List<string> { chv.PythonStr };
                state.preserved["channels"] = new PreservedValue(chv.ReemitNode, Canon(channels));
            }
        }
        var actionItems = new List<ActionItem>();
        if (state.meta["action_items"] is { } av && av is not YamlValue.Null)
        {
            // Action items must be a sequence of mappings; any other shape fails the whole read.
            if (av is not YamlValue.Sequence aseq)
            {
                throw NoteException.BadType("action_items", "must be a list");
            }
            foreach (YamlValue yi in aseq.Items)
            {
                if (yi is not YamlValue.Mapping m)
                {
                    throw NoteException.BadType("action_items", "entries must be mappings");
                }
                string task = "";
                // Defaults apply when keys are missing: status "open", due null.
                string status = "open";
                string due = null;
                var preserved = new Dictionary<string, PreservedValue>();
                bool hasTask = false;
                // Only task, status and due are allowed, and any other key aborts parsing. A
                // repeated key overwrites the earlier value.
                foreach (YamlPairValue p in m.Pairs)
                {
                    switch (p.Key)
                    {
                        case "task":
                        case "status":
                            {
                                string sv2;
                                // Task and status share one path: strings are taken as-is,
                                // composites are rejected, and other scalars are stringified and
                                // preserved per item.
                                if (p.Value is YamlValue.Str ss)
                                {
                                    sv2 = ss.Value;
                                }
                                else if (p.Value is YamlValue.Sequence or YamlValue.Mapping)
                                {
                                    throw NoteException.BadType("action_items", p.Key + " must be a scalar");
                                }
                                else
                                {
                                    sv2 = p.Value.PythonStr;
                                    preserved[p.Key] = new PreservedValue(p.Value.ReemitNode, Canon(sv2));
                                }
                                if (p.Key == "task")
                                {
                                    task = sv2;
                                    hasTask = true;
                                }
                                else
                                {
                                    status = sv2;
                                }
                                break;
                            }
                        case "due":
                            {
                                // An explicit YAML null clears due and records nothing.
                                if (p.Value is YamlValue.Null)
                                {
                                    due = null;
                                }
                                else if (p.Value is YamlValue.Str ds)
                                {
                                    due = ds.Value;
                                }
                                else if (p.Value is YamlValue.Sequence or YamlValue.Mapping)
                                {
                                    throw NoteException.BadType("action_items", "due must be a scalar");
                                }
                                else
                                {
                                    due = p.Value.PythonStr;
                                    preserved["due"] = new PreservedValue(p.Value.ReemitNode, Canon(due));
                                }
                                break;
                            }
                        default:
                            throw NoteException.BadType("action_items", "unexpected key '" + p.Key + "'");
                    }
                }
                // A task key is required, but an empty task string is accepted.
                if (!hasTask)
                {
                    throw NoteException.BadType("action_items", "entry has no task");
                }
                // Preserved entries are kept on the item, separate from the note's own Preserved.
                actionItems.Add(new ActionItem(task, due, status) { Preserved = preserved });
            }
        }
        string transcript = OptionalScalar("transcript", ref state);
        string media = OptionalScalar("media", ref state);
        string video = OptionalScalar("video", ref state);
        string waveform = OptionalScalar("waveform", ref state);
        List<string> projects = StringList("projects", ref state);
        List<string> people = StringList("people", ref state);
        List<string> topics = StringList("topics", ref state);
        List<string> vocabulary = StringList("vocabulary", ref state);
        var speakers = new SortedDictionary<int, string>();
        // Every key must parse to a positive number and every value must be a string; one bad pair
        // makes the whole node be preserved and leaves Speakers empty.
        if (state.meta["speakers"] is { } sp2 && sp2 is not YamlValue.Null)
        {
            var sraw = new Dictionary<int, string>();
            bool sok = false;
            if (sp2 is YamlValue.Mapping sm)
            {
                sok = true;
                foreach (YamlPairValue p in sm.Pairs)
                {
                    if (SpeakerNames.ParseNumber(p.Key) is not int n || n <= 0 || p.Value is not YamlValue.Str vs)
                    {
                        sok = false;
                        break;
                    }
                    sraw[n] = vs.Value;
                }
            }
            if (sok)
            {
                // The raw number-to-name map is passed to SpeakerNames.Normalized, whose result is
                // sorted by key.
                speakers = SpeakerNames.Normalized(sraw);
            }
            else
            {
                // The canon is taken from the still-empty speakers dictionary, which is what
                // ToMarkdown compares against.
                state.preserved["speakers"] = new PreservedValue(sp2.ReemitNode, CanonSpeakers(speakers));
            }
        }
        return new Note
        {
            Id = id,
            Type = type,
            Source = source,
            Captured = captured,
            Title = title,
            SourceUuid = sourceUuid,
            Engine = engine,
            Quality = quality,
            DurationSec = durationSec,
            Transcript = transcript,
            Media = media,
            Video = video,
            Waveform = waveform,
            Channels = channels,
            Distilled = state.meta["distilled"]?.IsTruthy ?? false,
            Summary = summary,
            Projects = projects,
            People = people,
            Topics = topics,
            Vocabulary = vocabulary,
            Speakers = speakers,
            ActionItems = actionItems,
            Body = body,
            Preserved = state.preserved,
        };
    }

    /// <summary>Returns an empty list when the note is writable.</summary>
    public static List<string> Validate(Note note)
    {
        // Collects every problem instead of stopping at the first, so callers see all issues at
        // once.
        var problems = new List<string>();
        foreach ((string name, string v) in new[] { ("id", note.Id), ("title", note.Title), ("source_uuid", note.SourceUuid), ("engine", note.Engine) })
        {
            // Only emptiness is checked here; whitespace-only values pass.
            if (v.Length == 0)
            {
                problems.Add(name + " is required and must not be empty");
            }
        }
        if (!Types.Contains(note.Type))
        {
            problems.Add("type " + PythonText.Repr(note.Type) + " is not one of " + PythonText.ListRepr(Types));
        }
        if (!Sources.Contains(note.Source))
        {
            problems.Add("source " + PythonText.Repr(note.Source) + " is not one of " + PythonText.ListRepr(Sources));
        }
        if (!Qualities.Contains(note.Quality))
        {
            problems.Add("quality " + PythonText.Repr(note.Quality) + " is not one of " + PythonText.ListRepr(Qualities));
        }
        // Null Channels is skipped. Each bad entry adds its own message, so a duplicated bad name
        // is reported twice.
        if (note.Channels is { } ch)
        {
            foreach (string c in ch.Where(e => !ChannelNames.Contains(e)))
            {
                problems.Add("channels entry " + PythonText.Repr(c) + " is not one of " + PythonText.ListRepr(ChannelNames));
            }
        }
        return problems;
    }

    /// <summary>
    /// A string is returned as-is and composites are rejected. Any other scalar, including an
    /// explicit YAML null, is stringified and preserved rather than treated as missing.
    /// </summary>
    private static string RequiredScalar(string key, ref ParseState state)
    {
        if (state.meta[key] is not { } v)
        {
            throw NoteException.MissingKey(key);
        }
        switch (v)
        {
            case YamlValue.Str s:
                return s.Value;
            case YamlValue.Sequence or YamlValue.Mapping:
                throw NoteException.BadType(key, "must be a scalar");
            default:
                state.preserved[key] = new PreservedValue(v.ReemitNode, Canon(v.PythonStr));
                return v.PythonStr;
        }
    }

    /// <summary>
    /// An absent key and an explicit null both give null, and nothing is preserved for either.
    /// </summary>
    private static string OptionalScalar(string key, ref ParseState state)
    {
        switch (state.meta[key])
        {
            case null:
                return null;
            case YamlValue.Str s:
                return s.Value;
            case YamlValue.Null:
                return null;
            case YamlValue.Sequence or YamlValue.Mapping:
                throw NoteException.BadType(key, "must be a scalar");
            case var v:
                state.preserved[key] = new PreservedValue(v.ReemitNode, Canon(v.PythonStr));
                return v.PythonStr;
        }
    }

    /// <summary>
    /// Absent or null gives an empty list, and a whitespace-only string also gives an empty list.
    /// Sequence items are stringified without being preserved, so non-string items come back as
    /// strings on write.
    /// </summary>
    private static List<string> StringList(string key, ref ParseState state)
    {
        switch (state.meta[key])
        {
            case null or YamlValue.Null:
                return new List<string>();
            case YamlValue.Str s:
                if (SwiftText.TrimWhitespaceAndNewlines(s.Value).Length != 0) return new() { s.Value };
                return new();
            case YamlValue.Sequence seq:
                if (seq.Items.Any(i => i is YamlValue.Sequence or YamlValue.Mapping))
                {
                    throw NoteException.BadType(key, "entries must be scalars");
                }
                return seq.Items.Select(i => i.PythonStr).ToList();
            default:
                // A non-string scalar such as a number is rejected here rather than wrapped in a
                // one-element list.
                throw NoteException.BadType(key, "must be a list");
        }
    }
}

/// <summary>A `Note` read-back problem.</summary>
public sealed class NoteException : Exception
{
    public NoteException(string message) : base(message) { }

    /// <summary>
    /// Raised when the opening fence is missing and also when no closing fence follows it.
    /// </summary>
    public static NoteException NoFrontmatter() => new NoteException("note has no YAML frontmatter");

    public static NoteException MissingKey(string key) => new NoteException("frontmatter is missing '" + key + "'");

    /// <summary>
    /// The message is the key followed by the detail, e.g. BadType("summary", "must be a scalar")
    /// gives "summary must be a scalar".
    /// </summary>
    public static NoteException BadType(string key, string what) => new NoteException(key + " " + what);

    public static NoteException BadTimestamp(string text) => new NoteException("captured is not an ISO-8601 timestamp: '" + text + "'");
}
