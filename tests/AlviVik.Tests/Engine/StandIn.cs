using System.Diagnostics;
using AlviVik.Engine;

namespace AlviVik.Tests.Engine;

/// <summary>The engine host, its engine folder and models as the build lays them out beside the tests.</summary>
internal static class StandIn
{
    /// <summary>
    /// The build places the host, the CPU engine folder and the models beside the test assembly.
    /// </summary>
    public static string Host => Path.Combine(AppContext.BaseDirectory, "AlviVik.EngineHost");

    public static string EngineDir => Path.Combine(AppContext.BaseDirectory, "engine", "cpu");

    public static string Model(string key) => Path.Combine(AppContext.BaseDirectory, "models", key + ".model");

    public static LoadMsg Load(string? asr = null) => new(asr ?? Model("asr"), Model("diar"), -1, DiarGeometry.Fast);

    /// <summary>A sentence spoken by flite's slt voice, 16 kHz mono.</summary>
    public static string Speak(TempDir dir, string text)
    {
        var wav = dir["speech.wav"];
        // Needs flite on the PATH; waiting for it to exit means the WAV is complete when returned.
        using var flite = Process.Start("flite", ["-voice", "slt", "-t", text, "-o", wav]);
        flite.WaitForExit();
        return wav;
    }
}
