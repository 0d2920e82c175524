using AlviVik.Core.Text;

namespace AlviVik.Core.Store;

/// <summary>Finding the intermediates a capture writer left in the inbox on a path the writer did not finish.</summary>
public static class InboxSweep
{
    /// <summary>What an intermediate is removable on, given the audio it belongs to.</summary>
    private enum Shape
    {
        SystemTrack,
        MuxOutput,
        ScreenTrack,
        ScreenFinal,
    }

    private static readonly (string Complement, Shape Shape, string[] Suffixes)[] Shapes =
    [
        (".system.part.", Shape.SystemTrack, ["m4a", "wav"]),
        (".muxed.part.", Shape.MuxOutput, ["m4a", "wav"]),
        (".screen.part.", Shape.ScreenTrack, ["mov"]),
        (".screenfinal.part.", Shape.ScreenFinal, ["mov"]),
    ];

    /// <summary>A dot-prefixed inbox name that is one of our intermediates, with the audio it belongs to and the suffix it carries.</summary>
    private static (Shape Shape, string Audio, string Suffix)? StrayPart(string name)
    {
        if (!SwiftText.HasPrefix(name, ".")) return null;
        foreach ((string complement, Shape shape, string[] suffixes) in Shapes)
        {
            foreach (string suffix in suffixes)
            {
                string tail = complement + suffix;
                if (!SwiftText.HasSuffix(name, tail)) continue;
                string[] chars = SwiftText.Characters(name);
                int tailLength = SwiftText.Characters(tail).Length;
                // Lengths are counted in SwiftText.Characters units on both sides, so the slice
                // lines up with the suffix test. For example, ".take1.muxed.part.m4a" gives audio
                // "take1" and suffix "m4a". A name equal to the tail itself clamps to zero length
                // and is rejected below.
                string audio = string.Concat(chars.Skip(1).Take(Math.Max(0, chars.Length - 1 - tailLength)));
                if (audio.Length == 0) return null;
                return (shape, audio, suffix);
            }
        }
        return null;
    }

    /// <summary>Which of the inbox's names are intermediates a capture writer left behind, in the order given. A mux output counts only beside the part or the finished audio it belongs to.</summary>
    public static List<string> StrayInboxPartFiles(IReadOnlyList<string> names)
    {
        var present = new HashSet<string>(names, StringComparer.Ordinal);
        // Input order and any duplicates are kept.
        return names.Where(name =>
        {
            if (StrayPart(name) is not ({ } shape, { } audio, { } suffix)) return false;
            // A mux output for "take1" with suffix "m4a" is kept only if ".take1.part.m4a" or
            // "take1.m4a" is present. Every other shape counts on its name alone.
            return shape != Shape.MuxOutput || present.Contains(string.Concat(".", audio, ".part.", suffix)) || present.Contains(audio + "." + suffix);
        }).ToList();
    }
}
