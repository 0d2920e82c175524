namespace AlviVik.Ui.Services;

/// <summary>Whether a transcript model is in place, for the Model screen. It is either being
/// prepared, ready (with its label and whether it has speakers), or off with the reason.</summary>
public abstract record TranscriptionStatus
{
    /// <summary>
    /// The private constructor lets only the nested records derive, so these three cases are the
    /// whole set.
    /// </summary>
    private TranscriptionStatus() { }

    public sealed record Preparing : TranscriptionStatus;
    public sealed record Ready(string Label, bool Speakers) : TranscriptionStatus;
    public sealed record Off(string Reason) : TranscriptionStatus;
}
