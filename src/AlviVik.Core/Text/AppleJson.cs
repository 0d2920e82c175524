/*
 * Serialises a value tree in one pass: Write hands the root to Append, which switches on runtime
 * type, writes scalars directly and sends pair lists and other enumerables through
 * AppendContainer, which places commas, newlines and indents and calls back into Append one depth
 * deeper per item.
 */
using System.Globalization;
using System.Text;

namespace AlviVik.Core.Text;

/// <summary>
/// JSON written the way Foundation's <c>JSONSerialization</c> writes it, so files the Swift app
/// and this one write compare byte for byte: <c>"key" : value</c> with two-space indents when
/// pretty, <c>/</c> escaped, and numbers in their shortest form. Objects are lists of
/// key/value pairs, kept in their order unless <paramref name="sortedKeys"/>.
/// </summary>
public static class AppleJson
{
    public static string Write(object value, bool pretty = false, bool sortedKeys = false)
    {
        // Only a null root is refused; nested nulls are written as null.
        ArgumentNullException.ThrowIfNull(value);
        var builder = new StringBuilder();
        Append(builder, value, pretty, sortedKeys, 0);
        return builder.ToString();
    }

    private static void Append(StringBuilder b, object? value, bool pretty, bool sorted, int depth)
    {
        switch (value)
        {
            case null: b.Append("null"); break;
            case bool flag: b.Append(flag ? "true" : "false"); break;
            case string text: AppendString(b, text); break;
            case double d: b.Append(Number(d)); break;
            case float f: b.Append(Number(f)); break;
            case int or long or uint or ulong or short or byte: b.Append(Convert.ToString(value, CultureInfo.InvariantCulture)); break;
            // Strings match earlier and pair lists here, so neither is written as a plain array;
            // pairs sort by ordinal key when asked.
            case IEnumerable<KeyValuePair<string, object?>> members:
                var pairs = sorted ? members.OrderBy(m => m.Key, StringComparer.Ordinal).ToList() : members.ToList();
                AppendContainer(b, '{', '}', pairs.Count, pretty, depth, (i, d) =>
                {
                    AppendString(b, pairs[i].Key);
                    b.Append(pretty ? " : " : ":");
                    Append(b, pairs[i].Value, pretty, sorted, d);
                });
                break;
            case System.Collections.IEnumerable items:
                var list = items.Cast<object?>().ToList();
                AppendContainer(b, '[', ']', list.Count, pretty, depth, (i, d) => Append(b, list[i], pretty, sorted, d));
                break;
            default: throw new ArgumentException("not a JSON value: " + value.GetType().Name);
        }
    }

    private static void AppendContainer(StringBuilder b, char open, char close, int count, bool pretty, int depth, Action<int, int> item)
    {
        b.Append(open);
        for (int i = 0; i < count; i++)
        {
            if (i > 0) b.Append(',');
            // Pretty output puts each item on its own line at two spaces per depth: "{\n  \"a\" :
            // 1\n}".
            if (pretty) b.Append('\n').Append(' ', 2 * (depth + 1));
            item(i, depth + 1);
        }
        // An empty container stays {} or [] even when pretty.
        if (pretty && count > 0) b.Append('\n').Append(' ', 2 * depth);
        b.Append(close);
    }

    private static string Number(double d)
    {
        // NaN and infinities have no JSON form and throw.
        if (!double.IsFinite(d)) throw new ArgumentException("JSON has no " + d.ToString(CultureInfo.InvariantCulture));
        // Whole values below 1e15 print as integers, so 3.0 gives 3 and -0.0 gives 0; others use
        // round-trip form, e.g. 1e20 gives 1E+20.
        return d == Math.Floor(d) && Math.Abs(d) < 1e15
            ? ((long)d).ToString(CultureInfo.InvariantCulture)
            : d.ToString("R", CultureInfo.InvariantCulture);
    }

    private static void AppendString(StringBuilder b, string text)
    {
        b.Append('"');
        foreach (char c in text)
        {
            switch (c)
            {
                case '"': b.Append("\\\""); break;
                case '\\': b.Append("\\\\"); break;
                // "a/b" is written "a\/b".
                case '/': b.Append("\\/"); break;
                case '\n': b.Append("\\n"); break;
                case '\r': b.Append("\\r"); break;
                case '\t': b.Append("\\t"); break;
                case '\b': b.Append("\\b"); break;
                case '\f': b.Append("\\f"); break;
                case < ' ': b.Append(CultureInfo.InvariantCulture, $"\\u{(int)c:x4}"); break;
                default: b.Append(c); break;
            }
        }
        b.Append('"');
    }
}
