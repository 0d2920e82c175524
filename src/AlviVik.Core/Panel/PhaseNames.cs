/*
 * Converts phases to lowercase names and back. Of sends any unlisted Phase value to "failed",
 * while Parse matches exact case-sensitive names and throws ArgumentException for any other
 * string, null included.
 */
namespace AlviVik.Core.Panel;

public static class PhaseNames
{
    public static string Of(Phase phase) => phase switch
    {
        Phase.Idle => "idle",
        Phase.Requesting => "requesting",
        Phase.Recording => "recording",
        Phase.Saving => "saving",
        Phase.Saved => "saved",
        _ => "failed",
    };

    public static Phase Parse(string name) => name switch
    {
        "idle" => Phase.Idle,
        "requesting" => Phase.Requesting,
        "recording" => Phase.Recording,
        "saving" => Phase.Saving,
        "saved" => Phase.Saved,
        "failed" => Phase.Failed,
        _ => throw new ArgumentException("not a phase: " + name, nameof(name)),
    };
}
