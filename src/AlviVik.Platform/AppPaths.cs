using System;
using System.IO;

namespace AlviVik.Platform;

/// <summary>The AlviVik data/models/logs directory layout.</summary>
public static class AppPaths
{
    /// <summary>Data root: `MN_DATA_DIR`, else %LOCALAPPDATA%\MemoryNotchData.</summary>
    public static string Data
    {
        get
        {
            var env = Environment.GetEnvironmentVariable("MN_DATA_DIR");
            // An empty variable counts as unset.
            if (!string.IsNullOrEmpty(env)) return env;
            // DoNotVerify returns the path even when the folder does not exist yet.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify),
                                "AlviVikData");
        }
    }

    /// <summary>
    /// Model root. `MN_MODELS_DIR` override, else the bundled `models` folder next to the
    /// executable.
    /// </summary>
    public static string Models
    {
        get
        {
            var env = Environment.GetEnvironmentVariable("MN_MODELS_DIR");
            if (!string.IsNullOrEmpty(env)) return env;
            return Path.Combine(AppContext.BaseDirectory, "models");
        }
    }

    public static string Recording => Path.Combine(Data, "recording");
    public static string Logs => Path.Combine(Data, "logs");
}
