namespace AlviVik.Core.Dictation;

/// <summary>
/// Dictation refuses password fields: nothing is inserted into them.
///
/// There are two signals. What the accessibility layer says about the focused
/// element wins when it could be read; otherwise the Win32 password style of
/// the focused edit control decides.
/// </summary>
public static class PasswordFieldPolicy
{
    /// <summary>
    /// A field whose password flag is unknown falls back to the Win32 style, as an unreadable focus
    /// does, and a null style means no refusal. Field(false) is not refused even when the style is
    /// true.
    /// </summary>
    public static bool Refuses(Focus focus, bool? win32PasswordStyle) =>
        focus is Focus.Field { IsPassword: { } isPassword }
            ? isPassword
            : win32PasswordStyle == true;

    /// <summary>
    /// What the platform said about the element with keyboard focus.
    /// </summary>
    public abstract record Focus
    {
        /// <summary>
        /// The private constructor keeps the nested records the only kinds of Focus.
        /// </summary>
        private Focus() { }

        public static Focus None { get; } = new Unreadable();

        /// <summary>No focused element could be read.</summary>
        public sealed record Unreadable : Focus;

        /// <param name="IsPassword">Null when it couldn't be read.</param>
        public sealed record Field(bool? IsPassword) : Focus;
    }
}
