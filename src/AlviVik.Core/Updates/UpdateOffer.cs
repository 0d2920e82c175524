using System.Reflection;
using System.Runtime.InteropServices;

namespace AlviVik.Core.Updates;

/// <summary>
/// Whether the zip build's updater downloads a feed: only a release <see cref="AppUpdateFeed.Decide"/>
/// makes available (newer, inside the licence's update window) over both the running version and the
/// build the app folder already holds, so an install that could not restart is not fetched again.
/// </summary>
public static class UpdateOffer
{
    /// <summary>What the running build was made for: native files for another architecture are not fetched.</summary>
    public static Architecture Architecture => RuntimeInformation.ProcessArchitecture;

    /// <summary>The version of the build in the app folder, which an install ahead of its restart leaves
    /// newer than the running one; null when there is none to read.</summary>
    public static string? CurrentFor(string appDir)
    {
        try
        {
            // A missing file surfaces as an IOException subtype. A file that is not an assembly
            // gives BadImageFormatException. Other exceptions propagate.
            return AssemblyName.GetAssemblyName(Path.Combine(appDir, "AlviVik.dll")).Version?.ToString();
        }
        catch (Exception e) when (e is IOException or BadImageFormatException)
        {
            return null;
        }
    }

    /// <summary>The feed to download, less the native files of other architectures; null when there is
    /// nothing for this copy.</summary>
    public static AppUpdateFeed? Pick(AppUpdateFeed feed, string currentVersion, string? updatesUntil,
        string? installedVersion, Architecture architecture)
    {
        ArgumentNullException.ThrowIfNull(feed);
        // When the folder already holds a build at or past the feed's version, the feed is not
        // offered. That keeps a pending install from being downloaded again.
        if (feed.Decide(currentVersion, updatesUntil!) is not UpdateNotice.Notice.Available
            || installedVersion is not null && feed.Decide(installedVersion, updatesUntil!) is not UpdateNotice.Notice.Available)
            return null;
        // Files outside runtimes/, or whose suffix is no Architecture name, are kept.
        return feed with { Files = feed.Files.Where(f => !ForOtherArchitecture(f.Path, architecture)).ToList() };
    }

    // .NET lays native files out as runtimes/<os>-<architecture>/native/...
    private static bool ForOtherArchitecture(string path, Architecture architecture) =>
        path.Split('/') is ["runtimes", var rid, ..] && rid.LastIndexOf('-') is >= 0 and var dash
        && Enum.TryParse(rid[(dash + 1)..], true, out Architecture built) && built != architecture;
}
