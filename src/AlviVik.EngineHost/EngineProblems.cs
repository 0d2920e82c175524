using System.Globalization;

namespace AlviVik.EngineHost;

// The sentences a failed load puts in Ready's problems, which the app shows as they are.
static class EngineProblems
{
    // The graphics card ran out of memory loading the models; the free memory is named when known.
    public static string ShortOfMemory(double? freeGb) => freeGb is { } free
        ? string.Create(CultureInfo.InvariantCulture, $"The graphics card is short of memory ({free:0.0} GB free). Close some apps, then try again.")
        : "The graphics card is short of memory. Close some apps, then try again.";

    // Anything else that stopped the engine, with the engine's own words.
    public static string CouldNotStart(string message) => "The transcription engine could not start: " + message;
}
