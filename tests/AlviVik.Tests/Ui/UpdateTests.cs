/*
 * Covers the update path and licence key checks. The first test starts a Python update server from
 * the repo, passes its address through an environment variable, and checks that a newer release
 * whose signature does not verify is discarded without leaving files. Other tests cover the rules
 * UpdateOffer.Pick uses, the feed parser's refusal of file addresses off its server, and a forged
 * activation key that parses but is never saved. Feed builds test feeds with zeroed hashes and
 * signatures.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using Avalonia.Headless.XUnit;
using AlviVik.App.Desktop;
using AlviVik.Core.Licensing;
using AlviVik.Core.Updates;
using AlviVik.Ui.Services;
using AlviVik.Ui.ViewModels;

namespace AlviVik.Tests.Ui;

/// <summary>One class, so the update server address the job test sets is never read by a test running beside it.</summary>
public class UpdateTests
{
    [AvaloniaFact]
    public async Task A_newer_release_from_the_update_server_is_downloaded_refused_by_its_signature_and_discarded()
    {
        using var dir = new TempDir();
        string repo = AppContext.BaseDirectory;
        // Climbs from the test output folder to the folder holding the solution file; if none is
        // found, GetDirectoryName returns null at the root and Path.Combine throws.
        while (!File.Exists(Path.Combine(repo, "AlviVik.sln")))
        {
            repo = Path.GetDirectoryName(repo)!;
        }
        // The server is told to advertise version 2.0.0, newer than the 1.0.0 the updater runs as
        // below.
        using var server = Process.Start(new ProcessStartInfo("python3", [Path.Combine(repo, "stubs", "updates", "serve.py"), "2.0.0"])
        {
            RedirectStandardOutput = true, RedirectStandardError = true,
        })!;
        // Takes the first line the server prints as its address; ReadLine blocks until the server
        // writes it.
        Environment.SetEnvironmentVariable("ALVIVIK_UPDATE_SERVER", server.StandardOutput.ReadLine());
        try
        {
            string app = Directory.CreateDirectory(dir["app"]).FullName;
            using var updater = new AppUpdater(app, "1.0.0", () => null!, () => false, _ => { });
            var services = UiTestApp.Services(dir, updater);
            var settings = new SettingsViewModel(services, new UpdatesViewModel(services, null));

            await settings.Updates.CheckAsync();

            Assert.Equal("The download didn't match what we published, so it was discarded. It will try again later.", settings.Updates.Status);
            // Nothing from the refused download is left anywhere under the app folder.
            Assert.Empty(Directory.GetFiles(app, "*", SearchOption.AllDirectories));
            Assert.False(settings.Updates.CanRestart);
        }
        finally
        {
            // Cleared in finally, so a failed assertion does not leave the server address set for
            // tests that run later.
            Environment.SetEnvironmentVariable("ALVIVIK_UPDATE_SERVER", null);
            server.Kill();
        }
    }

    [Fact]
    public void A_release_is_offered_only_when_newer_than_the_running_and_installed_builds_and_inside_the_licence_s_updates()
    {
        var feed = Feed("2.0.0", "2026-06-01", "AlviVik.dll", "runtimes/win-x64/native/a.dll", "runtimes/win-arm64/native/a.dll");

        // The running and installed builds are both at 1.0.0, older than 2.0.0, so the release is
        // offered; the x64 native file is dropped for an Arm64 machine, and the shared and arm64
        // files stay.
        var offer = UpdateOffer.Pick(feed, "1.0.0", null, "1.0.0.0", Architecture.Arm64);
        Assert.Equal(["AlviVik.dll", "runtimes/win-arm64/native/a.dll"], offer!.Files.Select(f => f.Path));
        // A release equal to the running version is not offered.
        Assert.Null(UpdateOffer.Pick(feed, "2.0.0", null, null, Architecture.Arm64));
        Assert.Null(UpdateOffer.Pick(feed, "1.0.0", null, "2.0.0.0", Architecture.Arm64));
        // Updates that end on 2026-01-31 do not cover a build dated 2026-06-01, while an end date
        // of 2026-12-31 does.
        Assert.Null(UpdateOffer.Pick(feed, "1.0.0", "2026-01-31", null, Architecture.Arm64));
        Assert.NotNull(UpdateOffer.Pick(feed, "1.0.0", "2026-12-31", null, Architecture.Arm64));

        Assert.Equal("1.0.0.0", UpdateOffer.CurrentFor(AppContext.BaseDirectory));
        Assert.Null(UpdateOffer.CurrentFor(Path.Combine(AppContext.BaseDirectory, "models")));
    }

    [Fact]
    public void A_feed_naming_a_file_off_its_own_server_is_not_trusted()
    {
        var file = Feed("2.0.0", "2026-06-01", "AlviVik.dll").Files[0];
        // The $$ raw string keeps single braces literal, and only {{url}} and the other
        // double-brace holes are filled in.
        string json(string url) => $$"""{"version":"2.0.0","buildDate":"2026-06-01","notes":"","files":[{"path":"AlviVik.dll","url":"{{url}}","sha256":"{{file.Sha256}}","bytes":1,"signature":"{{file.Signature}}"}]}""";

        Assert.NotNull(AppUpdateFeed.Parse(Encoding.UTF8.GetBytes(json(file.Url))));
        // The same feed is refused as a whole once a single file's address points at another host.
        Assert.Null(AppUpdateFeed.Parse(Encoding.UTF8.GetBytes(json("https://elsewhere.example/updates/AlviVik.dll"))));
    }

    [AvaloniaFact]
    public void An_activation_link_s_key_that_does_not_verify_is_refused_and_nothing_is_saved()
    {
        using var dir = new TempDir();
        var services = UiTestApp.Services(dir);
        var settings = new SettingsViewModel(services, new UpdatesViewModel(services, null));
        // Shaped like a key, but no one but the maker can sign one.
        string payload = Convert.ToBase64String("""{"v":1,"id":"x","em":"a@b.example","uu":"2099-01-01"}"""u8).TrimEnd('=');
        // The key is the prefix, the payload in base64 without padding, and a signature of 64 zero
        // bytes.
        string forged = "MNL1." + payload + "." + Convert.ToBase64String(new byte[64]).TrimEnd('=');

        // Parsing reads the payload even though the signature does not verify.
        Assert.Equal("a@b.example", LicenseKey.Parse(forged).Payload.Email);
        // Only the activate link yields a key, and a link that repeats the key parameter yields
        // none.
        Assert.Null(ActivationUrl.Key("alvivik://settings?key=" + forged));
        Assert.Null(ActivationUrl.Key("alvivik://activate?key=" + forged + "&key=" + forged));
        Assert.Equal(forged, ActivationUrl.Key("alvivik://activate?key=" + forged));
        Assert.False(settings.SaveKey(ActivationUrl.Key("alvivik://activate?key=" + forged)));
        Assert.Equal(Licence.NotAKey, settings.KeyMessage);
        // The refused key never causes the settings file to be written.
        Assert.False(File.Exists(dir["settings.json"]));
        Assert.Equal(Entitlement.Free, Licence.EntitlementFor(forged, "2026-01-15"));
    }

    /// <summary>
    /// File addresses are FilePrefix plus the path with slashes turned into dashes, so
    /// "runtimes/win-x64/native/a.dll" becomes FilePrefix + "runtimes-win-x64-native-a.dll"; each
    /// file gets a 64-zero hash and a zero-byte signature.
    /// </summary>
    private static AppUpdateFeed Feed(string version, string built, params string[] paths) =>
        new(version, built, "", paths.Select(p => new AppUpdateFile(p, AppUpdateFeed.FilePrefix + p.Replace('/', '-'),
            new string('0', 64), 1, Convert.ToBase64String(new byte[64]))).ToList());
}
