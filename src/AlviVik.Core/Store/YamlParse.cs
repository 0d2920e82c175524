using System.Globalization;
using System.Numerics;
using System.Text;
using AlviVik.Core.Text;

namespace AlviVik.Core.Store;

/// <summary>
/// A hand-written YAML 1.1 reader, reduced to what the memory stores use.
///
/// It handles block mappings and sequences at any depth, one level of
/// flow collections, plain scalars that span continuation lines, single-
/// and double-quoted scalars (with the double-quoted escape set, including
/// ``\xHH`` / ``\uHHHH`` / ``\UHHHHHHHH``), ``|`` and ``>`` block scalars
/// with their chomping and indentation indicators, comments and blank
/// lines. Plain scalars resolve the way yaml.safe_load resolves them
/// (null, bool, timestamp, int, float, or string).
///
/// Anchors, aliases, tags, complex keys and nested flow collections are
/// refused with an error rather than guessed at. Nesting depth is bounded
/// by <see cref="MaxDepth"/>.
/// </summary>
public static partial class YamlParse
{

    /// Nesting deeper than this is refused.
    public const int MaxDepth = 512;

    /// Parse a `MEMORY.yaml` document whose root must be a mapping.
    public static YamlValue Mapping(string text)
    {
        var scanner = new Scanner(text);
        // The root mapping sits at indent 0. ExpectEnd then rejects anything left over, such as a
        // top-level "- " line.
        var pairs = scanner.ParseMapping(target: 0, firstInline: false);
        scanner.ExpectEnd();
        return new YamlValue.Mapping(pairs);
    }

    // MARK: - Rune utilities

    private static string Str(IEnumerable<int> scalars)
    {
        var sb = new StringBuilder();
        // Every value must be a Unicode scalar value, or ConvertFromUtf32 throws.
        foreach (var s in scalars) sb.Append(char.ConvertFromUtf32(s));
        return sb.ToString();
    }

    private static string TrimTrailingSpacesTabs(string s)
    {
        var n = s.Length;
        while (n > 0 && (s[n - 1] == ' ' || s[n - 1] == '\t')) n--;
        return s.Substring(0, n);
    }

    private static string TrimLeadingSpacesTabs(string s)
    {
        var n = 0;
        while (n < s.Length && (s[n] == ' ' || s[n] == '\t')) n++;
        return s.Substring(n);
    }

    // MARK: - Plain / quoted scalar resolution (YAML 1.1)

    // Internal (not private) so other readers can resolve an unquoted
    // scalar the same way.
    internal static YamlValue ResolvePlain(string text, Func<string, YamlParseException> err)
    {
        // The merge key "<<" and "=" resolve to tags that yaml.safe_load cannot construct, so they
        // are refused rather than read as strings.
        if (text is "<<" or "=")
            throw err($"'{text}' has no constructor in yaml.safe_load");
        switch (text)
        {
            // An empty plain value, such as "key:" with nothing after it, is null.
            case "" or "~" or "null" or "Null" or "NULL":
                return YamlValue.Null.Instance;
            case "yes" or "Yes" or "YES" or "true" or "True" or "TRUE"
              or "on" or "On" or "ON":
                return new YamlValue.Bool(true);
            case "off" or "Off" or "OFF" or "no" or "No" or "NO"
              or "false" or "False" or "FALSE":
                return new YamlValue.Bool(false);
        }

        // Timestamps are tried before numbers, so a date-shaped value is never read as an int or
        // float.
        if (YamlResolver.TimestampParts(text) is { } parts)
            return new YamlValue.Timestamp(FromParts(parts));

        // Only ASCII text is tried as a number; anything else stays a
        // string. The integer reading is tried before the float one, so a
        // sexagesimal that fits an integer stays an integer.
        if (!text.Any(ch => ch > 0x7E))
        {
            if (ConstructInt(text) is { } i) return new YamlValue.Int(i);
            if (ConstructFloat(text) is { } d) return new YamlValue.Float(d);
        }
        return new YamlValue.Str(text);
    }

    /// yaml.safe_load's int constructor, over `raw` as the reader read
    /// it: `_` separators dropped, `a:b:c` folded with base 60, and the
    /// `0b`, `0x` and leading-`0` prefixes keeping their radix. The value
    /// is exact and unbounded, hence BigInteger, rendered in its plain
    /// decimal form with no grouping and no locale. `null` means the
    /// value stays the plain string it was resolved from.
    private static string? ConstructInt(string raw)
    {
        // Float-looking text also passes this check. It then fails the digit loop ('.' maps past
        // every radix), so the float constructor gets its turn.
        if (!YamlResolver.ResolvesToNonString(raw)) return null;
        var s = raw.Replace("_", "", StringComparison.Ordinal);
        var negative = false;
        if (s.StartsWith('-')) { negative = true; s = s[1..]; }
        else if (s.StartsWith('+')) s = s[1..];

        int radix;
        string digits;
        // "0" returns early; the leading-zero octal branch below would leave no digits and reject
        // it.
        if (s == "0")
        {
            return "0";
        }
        // Prefixes keep their radix: "0x1F" is 31, "0b101" is 5, and "017" is octal 15.
        if (s.StartsWith("0b", StringComparison.Ordinal)) { radix = 2; digits = s[2..]; }
        else if (s.StartsWith("0x", StringComparison.Ordinal)) { radix = 16; digits = s[2..]; }
        else if (s.Contains(':', StringComparison.Ordinal))
        {
            var value = BigInteger.Zero;
            foreach (var part in s.Split(':'))
            {
                if (!long.TryParse(part,
                        NumberStyles.AllowLeadingSign,
                        CultureInfo.InvariantCulture, out var n)) return null;
                value = value * 60 + n;
            }
            return (negative ? "-" : "") + value.ToString(CultureInfo.InvariantCulture);
        }
        else if (s.StartsWith('0')) { radix = 8; digits = s[1..]; }
        else { radix = 10; digits = s; }

        // A bare "0x" or "0b" has no digits and stays a string.
        if (digits.Length == 0) return null;
        var value2 = BigInteger.Zero;
        foreach (var c in digits)
        {
            // Anything that is not a hex digit maps past every radix, so
            // the parse fails.
            var d = c is >= '0' and <= '9' ? c - '0'
                  : c is >= 'a' and <= 'f' ? c - 'a' + 10
                  : c is >= 'A' and <= 'F' ? c - 'A' + 10
                  : 99;
            if (d >= radix) return null;
            value2 = value2 * radix + d;
        }
        // Zero never keeps a sign, so "-0x0" gives "0".
        if (value2.IsZero) return "0";
        return (negative ? "-" : "") + value2.ToString(CultureInfo.InvariantCulture);
    }

    /// yaml.safe_load's float constructor: `.nan`, `.inf`, the
    /// sexagesimal `a:b:c.d` (base 60: "1:30" -> 90.0), and a plain
    /// float parse with `_` separators dropped. `null` means the plain
    /// string survives.
    private static double? ConstructFloat(string raw)
    {
        if (!YamlResolver.ResolvesToNonString(raw)) return null;
        var lowered = raw.Replace("_", "", StringComparison.Ordinal).ToLowerInvariant();
        var sign = 1.0;
        if (lowered.StartsWith('-')) { sign = -1; lowered = lowered[1..]; }
        else if (lowered.StartsWith('+')) lowered = lowered[1..];
        if (lowered == ".inf") return sign * double.PositiveInfinity;
        // NaN takes no sign; infinity does.
        if (lowered == ".nan") return double.NaN;

        // An empty or unparsable term fails the parse, so the string
        // survives.
        if (lowered.Contains(':', StringComparison.Ordinal))
        {
            var value = 0.0;
            foreach (var term in lowered.Split(':'))
            {
                // "1:30.5" gives 90.5.
                if (!SwiftDouble.TryParse(term, out var n)) return null;
                value = value * 60 + n;
            }
            return sign * value;
        }

        if (!SwiftDouble.TryParse(lowered, out var result)) return null;
        return sign * result;
    }

    // MARK: - Scanner

    private sealed class Scanner
    {
        // The document as lines of rune scalars. `\r\n`, `\r`, `\n`,
        // `\u0085`, `\u2028` and `\u2029` each end a line.
        private readonly List<int[]> lines = new();
        // For each line, the break that ended it: `\n` for `\r\n`, `\r`,
        // `\n` and `\u0085`, or `\u2028` / `\u2029` as they are. Null on
        // the last line, which no break ends.
        private readonly List<int?> lineBreaks = new();

        private int line;
        private int col;
        private int depth;

        public Scanner(string text)
        {
            // "\r\n" counts as one break. U+0085 is recorded as "\n". U+2028 and U+2029 are kept
            // as they are, because folding preserves them.
            var scalars = text.EnumerateRunes().Select(r => r.Value).ToArray();
            var current = new List<int>();
            for (var i = 0; i < scalars.Length; i++)
            {
                var c = scalars[i];
                switch (c)
                {
                    case 0x0D:
                        if (i + 1 < scalars.Length && scalars[i + 1] == 0x0A) i++;
                        lines.Add(current.ToArray()); lineBreaks.Add(0x0A); current.Clear();
                        continue;
                    case 0x0A: case 0x85:
                        lines.Add(current.ToArray()); lineBreaks.Add(0x0A); current.Clear();
                        continue;
                    case 0x2028: case 0x2029:
                        lines.Add(current.ToArray()); lineBreaks.Add(c); current.Clear();
                        continue;
                }
                current.Add(c);
            }
            // The last line is always added, even when empty, so lines is never empty and Err can
            // index it.
            lines.Add(current.ToArray());
            lineBreaks.Add(null);
        }

        private void Descend()
        {
            depth++;
            // The bound turns hostile nesting into a parse error instead of exhausting the stack.
            if (depth > MaxDepth) throw Err("nesting is deeper than " + MaxDepth + " levels");
        }

        private YamlParseException Err(string message)
            => new(message, Math.Min(line, lines.Count - 1));

        private bool AtEnd => line >= lines.Count;
        /// Spaces only; a tab does not count as indentation.
        private int IndentOf(int index)
        {
            var l = lines[index];
            var n = 0;
            while (n < l.Length && l[n] == 0x20) n++;
            return n;
        }

        /// A line is ignorable when it is blank or its first character
        /// past the indentation opens a comment.
        private bool IsIgnorable(int index)
        {
            var l = lines[index];
            var n = IndentOf(index);
            // 0x23 is '#'. A blank or comment-only line is skipped wherever a new entry is
            // expected.
            return n >= l.Length || l[n] == 0x23;
        }

        private void SkipIgnorable()
        {
            while (line < lines.Count && IsIgnorable(line)) line++;
            col = 0;
        }

        public void ExpectEnd()
        {
            SkipIgnorable();
            if (!AtEnd) throw Err($"unexpected content: {YamlParse.Str(lines[line])}");
        }

        private static bool IsEntry(int[] l, int ind)
            => l[ind] == 0x2D && (ind + 1 == l.Length || l[ind + 1] == 0x20);

        // MARK: mappings and sequences

        public List<YamlPairValue> ParseMapping(int target, bool firstInline)
        {
            Descend();
            try
            {
                var pairs = new List<YamlPairValue>();
                var first = true;
                while (true)
                {
                    // With firstInline, the first key follows "- " on the current line and col
                    // already points at it, so the indentation checks are skipped for it.
                    if (!first || !firstInline)
                    {
                        SkipIgnorable();
                        if (AtEnd) break;
                        var ind = IndentOf(line);
                        // Less indentation closes this mapping and more is an error. A "- " at
                        // this indent is not a key, so the mapping stops and its caller handles
                        // the entry.
                        if (ind < target) break;
                        if (ind > target)
                            throw Err($"unexpected indentation (expected {target} spaces, found {ind})");
                        if (IsEntry(lines[line], ind)) break;
                        col = ind;
                    }
                    first = false;
                    var key = ParseKey();
                    var value = ParseValue(parentIndent: target);
                    pairs.Add(new YamlPairValue(key, value));
                }
                return pairs;
            }
            finally { depth--; }
        }

        private string ParseKey()
        {
            var l = lines[line];
            if (col >= l.Length) throw Err("expected a key");
            switch (l[col])
            {
                // '!' tags, '&' anchors, '*' aliases and '?' complex keys are refused.
                case 0x21 or 0x26 or 0x2A or 0x3F:
                    throw Err($"unsupported YAML construct '{char.ConvertFromUtf32(l[col])}'");
                case 0x22 or 0x27:
                {
                    // A quoted key: decoded, then its `:` must follow on
                    // the same line.
                    var key = ParseQuotedScalar(singleLineOnly: true);
                    SkipSpaces();
                    if (col >= l.Length || l[col] != 0x3A) throw Err("expected ':' after a key");
                    col++; // colon
                    return key;
                }
            }

            // The separator is searched for over the whole remaining line,
            // and the key ends before the spaces in front of it.
            if (KeySeparator(l, col) is not { } sep) throw Err("expected 'key: value'");
            var end = sep;
            while (end > col && l[end - 1] == 0x20) end--;
            var key2 = YamlParse.Str(l[col..end]);
            col = sep + 1;
            return key2;
        }

        /// The index of the `:` that separates a key from its value in
        /// `l` from `start`: the first `:` followed by a space or the end
        /// of the line that is outside a quoted span. A quote toggles a
        /// quoted span (`''` inside single quotes and `\"` inside double
        /// quotes do not close it). A `#` after a space ends the search,
        /// and text that opens with `[` or `{` has no separator.
        private static int? KeySeparator(int[] l, int start)
        {
            // Text opening a flow collection has no key.
            if (start < l.Length && (l[start] == 0x5B || l[start] == 0x7B)) return null;
            var i = start;
            int? quote = null;
            while (i < l.Length)
            {
                var c = l[i];
                if (quote is { } q)
                {
                    if (c == q)
                    {
                        if (q == 0x27 && i + 1 < l.Length && l[i + 1] == 0x27) { i += 2; continue; }
                        if (q == 0x22 && i > start && l[i - 1] == 0x5C) { i++; continue; }
                        quote = null;
                    }
                }
                else if (i == start && (c == 0x27 || c == 0x22))
                {
                    quote = c;
                }
                else
                {
                    // In "a #b: c", the '#' starts a comment, so the line has no separator.
                    if (c == 0x23 && i > start && l[i - 1] == 0x20) return null;
                    if (c == 0x3A) // ':'
                    {
                        // A ':' followed by anything else stays in the text, so "a:b" is one
                        // scalar.
                        if (i + 1 == l.Length || l[i + 1] == 0x20) return i;
                    }
                }
                i++;
            }
            return null;
        }

        /// The value of a key at indentation `parentIndent`: on the same
        /// line, an indented block on the lines below, or a block
        /// sequence at the key's own indent (YAML 1.1's indentless
        /// sequence, as in `schemas:` followed by `- ...` at indent 0).
        private YamlValue ParseValue(int parentIndent)
        {
            SkipSpaces();
            var l = lines[line];
            // When nothing but an optional comment follows the ':', the value is the block on the
            // lines below.
            if (col >= l.Length || (l[col] == 0x23 && (col == 0 || l[col - 1] == 0x20)))
            {
                line++;
                col = 0;
                SkipIgnorable();
                if (AtEnd) return YamlValue.Null.Instance;
                var ind = IndentOf(line);
                var entry = IsEntry(lines[line], ind);
                // A deeper line starts a nested block. A "- " at the key's own indent starts an
                // indentless sequence. Anything else, such as the next key, leaves the value null.
                if (ind > parentIndent)
                    return entry ? new YamlValue.Sequence(ParseSequence(ind))
                                 : new YamlValue.Mapping(ParseMapping(ind, firstInline: false));
                if (ind == parentIndent && entry)
                    return new YamlValue.Sequence(ParseSequence(ind));
                // Anything else leaves the value empty.
                return YamlValue.Null.Instance;
            }
            return ParseInlineValue(parentIndent, inMappingValue: true);
        }

        private YamlValue ParseInlineValue(int parentIndent, bool inMappingValue)
        {
            var l = lines[line];
            switch (l[col])
            {
                case 0x5B:
                    return ParseFlowSequence();
                case 0x7B:
                    return ParseFlowMapping();
                case 0x3E: case 0x7C:
                    return new YamlValue.Str(ParseBlockScalar(parentIndent));
                case 0x21: case 0x26: case 0x2A:
                    throw Err($"unsupported YAML construct '{char.ConvertFromUtf32(l[col])}'");
                case 0x22: case 0x27:
                {
                    var s = ParseQuotedScalar(singleLineOnly: false);
                    FinishLine();
                    return new YamlValue.Str(s);
                }
                default:
                    // In "a: b: c" the value itself holds a separator, which is refused.
                    if (inMappingValue && KeySeparator(l, col) != null)
                        throw Err("mapping values are not allowed here");
                    return YamlParse.ResolvePlain(ParsePlainScalar(parentIndent), Err);
            }
        }

        private List<YamlValue> ParseSequence(int target)
        {
            Descend();
            try
            {
                var items = new List<YamlValue>();
                while (true)
                {
                    SkipIgnorable();
                    if (AtEnd) break;
                    var ind = IndentOf(line);
                    // A line at another indent, or one that is not an entry, ends the sequence.
                    if (ind != target || !IsEntry(lines[line], ind)) break;
                    col = ind + 1; // past '-'
                    SkipSpaces();

                    // A bare "-", or one followed only by a comment, takes its value from a deeper
                    // block below.
                    if (col >= lines[line].Length
                        || (lines[line][col] == 0x23 && lines[line][col - 1] == 0x20))
                    {
                        line++;
                        col = 0;
                        SkipIgnorable();
                        if (AtEnd) { items.Add(YamlValue.Null.Instance); break; }
                        var ind2 = IndentOf(line);
                        if (ind2 > target)
                        {
                            if (lines[line][ind2] == 0x2D)
                                items.Add(new YamlValue.Sequence(ParseSequence(ind2)));
                            else
                                items.Add(new YamlValue.Mapping(ParseMapping(ind2, firstInline: false)));
                        }
                        else
                        {
                            // With nothing deeper below, the item is null: "-" followed by "- x"
                            // gives [null, "x"].
                            items.Add(YamlValue.Null.Instance);
                        }
                        continue;
                    }

                    // Later keys of this item must sit at the column after "- ". In "- a: 1"
                    // followed by "  b: 2", both keys are at column 2.
                    var contentIndent = col;
                    var l = lines[line];
                    // "- - x" is refused.
                    if (l[col] == 0x2D && (col + 1 == l.Length || l[col + 1] == 0x20))
                        throw Err("nested sequences are not supported");
                    if (KeySeparator(l, col) != null)
                        items.Add(new YamlValue.Mapping(ParseMapping(contentIndent, firstInline: true)));
                    else
                        items.Add(ParseInlineValue(target, inMappingValue: false));
                }
                return items;
            }
            finally { depth--; }
        }

        // MARK: flow collections (one level)

        private YamlValue ParseFlowSequence()
        {
            // A flow collection must close on the line it opens on. Otherwise it is reported as
            // unterminated.
            col++; // '['
            var items = new List<YamlValue>();
            while (true)
            {
                SkipSpaces();
                if (col >= lines[line].Length) throw Err("unterminated flow sequence");
                if (lines[line][col] == 0x5D)
                {
                    col++;
                    FinishLine();
                    return new YamlValue.Sequence(items);
                }
                items.Add(ParseFlowScalar());
                SkipSpaces();
                if (col >= lines[line].Length) throw Err("unterminated flow sequence");
                // After a ',' the loop accepts ']', so a trailing comma as in "[a, ]" is allowed.
                if (lines[line][col] == 0x2C) col++;
                else if (lines[line][col] != 0x5D) throw Err("expected ',' or ']' in a flow sequence");
            }
        }

        private YamlValue ParseFlowMapping()
        {
            col++; // '{'
            var pairs = new List<YamlPairValue>();
            while (true)
            {
                SkipSpaces();
                if (col >= lines[line].Length) throw Err("unterminated flow mapping");
                if (lines[line][col] == 0x7D)
                {
                    col++;
                    FinishLine();
                    return new YamlValue.Mapping(pairs);
                }
                var key = ParseFlowScalar();
                SkipSpaces();
                if (col >= lines[line].Length || lines[line][col] != 0x3A)
                    throw Err("expected ':' in a flow mapping");
                col++;
                SkipSpaces();
                var value = ParseFlowScalar();
                pairs.Add(new YamlPairValue(key.PythonStr, value));
                SkipSpaces();
                if (col >= lines[line].Length) throw Err("unterminated flow mapping");
                if (lines[line][col] == 0x2C) col++;
            }
        }

        /// A value inside `[...]` / `{...}`: a quoted scalar or a plain
        /// one up to the next separator. Nested flow collections are
        /// refused.
        private YamlValue ParseFlowScalar()
        {
            var l = lines[line];
            if (l[col] == 0x27 || l[col] == 0x22)
                return new YamlValue.Str(ParseQuotedScalar(singleLineOnly: true));
            if (l[col] == 0x5B || l[col] == 0x7B)
                throw Err("nested flow collections are not supported");
            var start = col;
            var i = start;
            // A plain flow scalar stops at ',', ']' or '}', or at a ':' followed by a space, a
            // separator or the line end. So "a:b" stays one scalar.
            while (i < l.Length && l[i] != 0x2C && l[i] != 0x5D && l[i] != 0x7D
                   && !(l[i] == 0x3A && (i + 1 == l.Length || l[i + 1] is 0x20 or 0x2C or 0x5D or 0x7D))) i++;
            var end = i;
            while (end > start && l[end - 1] == 0x20) end--;
            var text = YamlParse.Str(l[start..end]);
            col = i;
            return ResolvePlain(text, Err);
        }

        // MARK: scalar spelling and folding

        private void SkipSpaces()
        {
            var l = lines[line];
            while (col < l.Length && (l[col] == 0x20 || l[col] == 0x09)) col++;
        }

        private void FinishLine()
        {
            SkipSpaces();
            var l = lines[line];
            // Only a comment may follow a finished value on its line.
            if (col < l.Length && l[col] != 0x23)
                throw Err("unexpected text after a value");
            line++;
            col = 0;
        }

        /// A plain scalar and its continuation lines: every following
        /// line indented deeper than `parentIndent` that is not blank,
        /// a comment, a `-` line or a `key: value` line joins it, and the
        /// lines are then folded.
        private string ParsePlainScalar(int parentIndent)
        {
            var raw = new List<Segment>();
            var l = lines[line];
            // A `#` opens a comment when it follows a space, so a plain
            // `a:#b` keeps it. Trailing spaces are not part of the text.
            var first = col;
            var end = col;
            var i = col;
            while (i < l.Length)
            {
                // A '#' opens a comment only after a space, so "a#b" keeps it.
                if (l[i] == 0x23 && i > 0 && l[i - 1] == 0x20) break;
                i++;
                if (l[i - 1] != 0x20) end = i;
            }
            raw.Add(new Segment(YamlParse.Str(l[first..end]), lineBreaks[line]));
            line++;
            col = 0;

            while (line < lines.Count)
            {
                l = lines[line];
                var ind = IndentOf(line);
                // A blank line, a comment, a '-' line, or one at or under the parent's indent ends
                // the scalar.
                if (ind >= l.Length || ind <= parentIndent || l[ind] == 0x23 || l[ind] == 0x2D) break;
                // A `key: value` line ends the scalar and is left for the
                // mapping that owns the key.
                if (KeySeparator(l, ind) is not null) break;
                // The line without its indentation and trailing spaces.
                var end2 = l.Length;
                while (end2 > ind && l[end2 - 1] == 0x20) end2--;
                raw.Add(new Segment(YamlParse.Str(l[ind..end2]), lineBreaks[line]));
                line++;
            }

            // The last line's break is not part of the scalar.
            raw[^1].BreakAfter = null;

            return Fold(raw);
        }

        /// A `|` / `>` block scalar: its header with the chomping and
        /// indentation indicators, then its body. An empty body line
        /// contributes a newline regardless of indent, the first content
        /// line sets the indentation when the header has no explicit one,
        /// a *more*-indented `>` line keeps its own break, and `strip` /
        /// `clip` / `keep` decide the trailing breaks.
        private string ParseBlockScalar(int parentIndent)
        {
            var l0 = lines[line];
            var literal = l0[col] == 0x7C;
            col++;
            // Clip is the default chomping.
            var chomp = (char)0x63; // 'c'
            int? explicitIndent = null;
            while (col < l0.Length && l0[col] != 0x20 && l0[col] != 0x23)
            {
                var c = l0[col];
                if (c == 0x2D || c == 0x2B) chomp = (char)c;
                else if (c >= 0x31 && c <= 0x39) explicitIndent = parentIndent + (c - 0x30);
                else throw Err($"bad block scalar header '{char.ConvertFromUtf32(c)}'");
                col++;
            }
            FinishLine();

            var content = new List<string>();
            var terminalBreak = false;
            while (line < lines.Count)
            {
                var l = lines[line];
                var ind = IndentOf(line);
                // A blank line belongs to the body at any indent. The terminalBreak flag notes
                // whether the body's last line had no break because the document ended there.
                if (ind >= l.Length)
                {
                    content.Add("");
                    terminalBreak = lineBreaks[line] == null;
                    line++;
                    continue;
                }
                if (explicitIndent == null)
                {
                    // A first content line at or under the parent's indent means the body is
                    // empty.
                    if (ind <= parentIndent) break;
                    explicitIndent = ind;
                }
                if (ind < explicitIndent!.Value) break;
                // Columns past the body's indent are kept, so extra indentation survives.
                content.Add(YamlParse.Str(l[explicitIndent.Value..]));
                terminalBreak = lineBreaks[line] == null;
                line++;
            }

            // Without any content line, the trailing blank lines are dropped too.
            if (explicitIndent == null)
            {
                content.Clear();
                terminalBreak = false;
            }

            var text = literal
                ? string.Concat(content.Select(c => c + "\n"))
                : FoldBlock(content);
            // The last line of the document had no break, so the "\n" added for it is removed. For
            // example, "a: |" followed by "  x" at the very end gives "x".
            if (terminalBreak && text.EndsWith('\n')) text = text[..^1];
            // For "x\n\n\n": strip gives "x", clip gives "x\n", and keep leaves it unchanged.
            switch (chomp)
            {
                case '-':
                    while (text.EndsWith('\n')) text = text[..^1];
                    break;
                case '+':
                    break;
                default:
                    while (text.EndsWith("\n\n", StringComparison.Ordinal)) text = text[..^1];
                    break;
            }
            return text;
        }

        /// `>`-folding of a block scalar's content: an individual break
        /// folds to a space, each blank line adds one `\n`, and
        /// more-indented lines keep their break intact.
        private static string FoldBlock(List<string> content)
        {
            var out_ = new StringBuilder();
            var haveText = false;
            var breaks = 0;
            var moreIndented = false;
            foreach (var piece in content)
            {
                if (piece.Length == 0)
                {
                    // Blank lines before any text each give one "\n".
                    if (haveText) breaks++; else out_.Append('\n');
                    continue;
                }
                var isSpaces = piece.StartsWith(' ') || piece.StartsWith('\t');
                if (haveText)
                {
                    // Around more-indented lines the breaks are kept as they are. Between plain
                    // lines, ["a","b"] gives "a b" and ["a","","b"] gives "a\nb".
                    if (isSpaces || moreIndented) out_.Append('\n', breaks + 1);
                    else if (breaks == 0) out_.Append(' ');
                    else out_.Append('\n', breaks);
                }
                out_.Append(piece);
                breaks = 0;
                haveText = true;
                moreIndented = isSpaces;
            }
            // The last line's break is added, plus any trailing blank lines.
            if (haveText) out_.Append('\n', breaks + 1);
            return out_.ToString();
        }

        /// A single- or double-quoted scalar. In single quotes `''` is
        /// the only escape; in double quotes a backslash and the character
        /// after it are kept together for the unescaper. A line that ends
        /// inside the quotes continues on the next one, past its leading
        /// spaces, and the lines are folded.
        private string ParseQuotedScalar(bool singleLineOnly)
        {
            var quote = lines[line][col];
            col++;
            var segments = new List<Segment>();
            var buffer = new List<int>();
            // Lines of a double-quoted scalar that ended in a backslash:
            // the break is escaped, so no space is inserted for it and the
            // line keeps its trailing spaces.
            var noSpaceAfter = new HashSet<int>();
            while (true)
            {
                var l = lines[line];
                if (col >= l.Length)
                {
                    if (singleLineOnly) throw Err("unterminated quoted scalar");
                    // In double quotes, a backslash at the line end escapes the break: it is
                    // dropped, and the lines join with no space.
                    if (quote == 0x22 && buffer.Count > 0 && buffer[^1] == 0x5C)
                    {
                        buffer.RemoveAt(buffer.Count - 1);
                        noSpaceAfter.Add(segments.Count);
                    }
                    segments.Add(new Segment(YamlParse.Str(buffer), lineBreaks[line]));
                    buffer.Clear();
                    // Continue on the next line, past its indentation.
                    line++;
                    col = 0;
                    // Reaching the end of the document inside quotes is an error.
                    if (line >= lines.Count) throw Err("unterminated quoted scalar");
                    while (col < lines[line].Length && lines[line][col] == 0x20) col++;
                    continue;
                }
                var c = l[col];
                if (c == quote)
                {
                    if (quote == 0x27 && col + 1 < l.Length && l[col + 1] == 0x27)
                    {
                        buffer.Add(0x27);
                        col += 2;
                        continue;
                    }
                    col++;
                    segments.Add(new Segment(YamlParse.Str(buffer), null));
                    return quote == 0x22
                        ? UnescapeDouble(Fold(segments, noSpaceAfter))
                        : Fold(segments);
                }
                // The backslash and the next character stay together. This keeps \" from closing
                // the scalar. Decoding after folding also stops escaped spaces and tabs from being
                // trimmed as line-edge whitespace.
                if (quote == 0x22 && c == 0x5C && col + 1 < l.Length)
                {
                    buffer.Add(c);
                    buffer.Add(l[col + 1]);
                    col += 2;
                    continue;
                }
                buffer.Add(c);
                col++;
            }
        }

        /// Line folding: a single break folds to a space, and N breaks
        /// become N-1. A break other than `\n` is kept as it is. Lines in
        /// `noSpaceAfter` join the next one with nothing between them.
        private static string Fold(IReadOnlyList<Segment> raw, HashSet<int>? noSpaceAfter = null)
        {
            noSpaceAfter ??= new HashSet<int>();
            // Trimming works on copies, so the caller's segments are unchanged.
            var segments = raw.Select(s => new Segment(s.Text, s.BreakAfter)).ToList();
            // Trailing spaces and tabs go on every line but the last and
            // those in `noSpaceAfter`; leading ones on every line but the
            // first.
            for (var i = 0; i < segments.Count; i++)
            {
                if (i < segments.Count - 1 && !noSpaceAfter.Contains(i))
                    segments[i].Text = YamlParse.TrimTrailingSpacesTabs(segments[i].Text);
                if (i > 0)
                    segments[i].Text = YamlParse.TrimLeadingSpacesTabs(segments[i].Text);
            }
            if (segments.Count <= 1) return segments.Count == 0 ? "" : segments[0].Text;
            var sb = new StringBuilder(segments[0].Text);
            for (var i = 1; i < segments.Count; i++)
            {
                // A missing break (the last line or the closing quote) counts as "\n".
                var breaks = new List<int> { segments[i - 1].BreakAfter ?? 0x0A };
                // Empty lines in the middle add to the break count. The last segment always ends
                // the run.
                while (i < segments.Count - 1 && segments[i].Text.Length == 0)
                {
                    breaks.Add(segments[i].BreakAfter ?? 0x0A);
                    i++;
                }
                // If the first break is U+2028 or U+2029, every break is kept as it is. A lone
                // "\n" becomes a space, and N breaks become N-1: "a\n\nb" gives "a\nb".
                if (breaks[0] != 0x0A) sb.Append(YamlParse.Str(breaks));
                else if (breaks.Count == 1) { if (!noSpaceAfter.Contains(i - 1)) sb.Append(' '); }
                else sb.Append(YamlParse.Str(breaks.Skip(1)));
                sb.Append(segments[i].Text);
            }
            return sb.ToString();
        }

        /// The double-quoted escape decoder. An unknown escape, a
        /// truncated hex escape, or one whose value is a surrogate or past
        /// U+10FFFF is a parse error.
        private string UnescapeDouble(string text)
        {
            var sb = new StringBuilder();
            var s = text.EnumerateRunes().Select(r => r.Value).ToArray();
            var i = 0;
            while (i < s.Length)
            {
                var c = s[i];
                if (c != 0x5C) { sb.Append(char.ConvertFromUtf32(c)); i++; continue; }
                i++;
                if (i >= s.Length) throw Err("trailing backslash in a double-quoted scalar");
                var esc = s[i];
                string Hex(int count)
                {
                    if (i + count > s.Length) throw Err("truncated escape");
                    var raw = YamlParse.Str(s[i..(i + count)]);
                    // A leading '+' is dropped before the digits are checked, so "\x+A" decodes to
                    // U+000A.
                    var hexd = raw.StartsWith('+') ? raw[1..] : raw;
                    if (hexd.Length == 0 || !hexd.All(Uri.IsHexDigit)
                        || !uint.TryParse(hexd, NumberStyles.AllowHexSpecifier,
                               CultureInfo.InvariantCulture, out var value)
                        || value > 0x10FFFF || value is >= 0xD800 and <= 0xDFFF)
                        throw Err($"bad escape '\\{char.ConvertFromUtf32(esc)}{raw}'");
                    i += count;
                    return char.ConvertFromUtf32((int)value);
                }
                i++;
                sb.Append(esc switch
                {
                    0x30 => "\0",
                    0x61 => "\u0007",
                    0x62 => "\u0008",
                    0x09 or 0x74 => "\t",
                    0x6E => "\n",
                    0x76 => "\u000B",
                    0x66 => "\u000C",
                    0x72 => "\r",
                    0x65 => "\u001B",
                    0x20 => " ",
                    0x22 => "\"",
                    0x2F => "/",
                    0x5C => "\\",
                    0x4E => "\u0085",
                    0x5F => "\u00A0",
                    0x4C => "\u2028",
                    0x50 => "\u2029",
                    0x78 => Hex(2),
                    0x75 => Hex(4),
                    0x55 => Hex(8),
                    _ => throw Err($"unknown escape '\\{char.ConvertFromUtf32(esc)}'"),
                });
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Text and BreakAfter are settable so Fold can trim in place. A null BreakAfter means no break
    /// follows, as after the closing quote or the last line.
    /// </summary>
    private sealed record Segment(string Text, int? BreakAfter)
    {
        public string Text { get; set; } = Text;
        public int? BreakAfter { get; set; } = BreakAfter;
    }
}
