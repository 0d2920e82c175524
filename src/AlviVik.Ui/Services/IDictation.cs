namespace AlviVik.Ui.Services;

/// <summary>The double-tap dictation, as far as the window turns it on and off.</summary>
public interface IDictation
{
    /// <summary>Starts listening for the double tap when the settings allow it.</summary>
    void Start();

    /// <summary>
    /// Switches the double-tap dictation on or off.
    /// </summary>
    void SetEnabled(bool on);
}
