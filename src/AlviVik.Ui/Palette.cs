using Avalonia.Media;

namespace AlviVik.Ui;

/// <summary>
/// The speaker colours: one hue per speaker number, the same on the live panel and in a saved
/// note, so a voice keeps its colour from recording to reading.
/// </summary>
public static class Palette
{
    /// <summary>
    /// Speaker adds the length back before the second modulo, so zero and negative numbers stay in
    /// range: speaker 9 gets index 0 and speaker 0 gets index 7. Wash keeps the hue at alpha 46 of
    /// 255.
    /// </summary>
    private static readonly Color[] Hues =
    [
        Color.FromRgb(0x6C, 0xB4, 0xEE), // sky
        Color.FromRgb(0x8F, 0xC9, 0x8B), // sage
        Color.FromRgb(0xF2, 0xC4, 0x6D), // honey
        Color.FromRgb(0xF2, 0x8B, 0x82), // coral
        Color.FromRgb(0xB8, 0x9C, 0xF0), // lilac
        Color.FromRgb(0x6F, 0xD6, 0xC8), // teal
        Color.FromRgb(0xE8, 0x9C, 0xC8), // rose
        Color.FromRgb(0xC8, 0xB0, 0x8A), // sand
    ];

    /// <summary>Speaker 1's hue first; numbers past the palette wrap round.</summary>
    public static Color Speaker(int number) => Hues[(((number - 1) % Hues.Length) + Hues.Length) % Hues.Length];

    /// <summary>The faint wash a speaker's pill sits on.</summary>
    public static Color Wash(Color accent) => Color.FromArgb(46, accent.R, accent.G, accent.B);
}
