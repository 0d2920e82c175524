namespace AlviVik.App.Recorder;

using System.Globalization;
using System.Text.Json;
using AlviVik.Core.Licensing;
using AlviVik.Core.Store;
using AlviVik.Platform;
using AlviVik.Screen;

/// <summary>
/// `AlviVik --record-cli`: record the CURRENT channel with NO window.
/// It runs the recorder session (<see cref="Session"/>) and the launch sweep, and prints to the console.
///
/// The engine is RUNNING, so this records REAL speech rather than silence; and the screen is OFF unless
/// <c>--screen</c> is given, because the first capture makes its OWN approval request.
/// </summary>
public static class RecordCli {
  /// <summary>Usage: <c>--record-cli [--seconds N] [--screen]</c> — records until Enter or N seconds.</summary>
  public static async Task<int> RunAsync(string[] args) {
    ArgumentNullException.ThrowIfNull(args);
    // Exit code 2 is bad usage. 1 is a refused, failed or empty recording.
    if (!TryParse(args, out int? seconds, out bool screen)) {
      Console.Error.WriteLine("usage: AlviVik --record-cli [--seconds N] [--screen]");
      return 2;
    }
    // A null variable value becomes "".
    Dictionary<string, string> environment = Environment.GetEnvironmentVariables().Cast<System.Collections.DictionaryEntry>().ToDictionary(e => (string)e.Key, e => (string)e.Value ?? "", StringComparer.Ordinal);
    Store store = Store.Open(null, environment, Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
    RecorderPaths paths = new(AppPaths.Recording, store.Root);
    MediaFoundationAac aac = new();
    // Launch sweep first: salvage and report what a crash left behind.
    SweepReport sweep = LaunchSweep.Run(paths, aac);
    foreach (string id in sweep.Committed) { Console.WriteLine("Salvaged an interrupted recording into the inbox: " + id); }
    foreach (string problem in sweep.Problems) { Console.Error.WriteLine("Launch sweep: " + problem); }
    // An absent or broken engine degrades to AUDIO ONLY; it does not fail the recording.
    EngineStart start = await EngineStarter.StartAsync(Console.Error.WriteLine).ConfigureAwait(false);
    // Disposing the engine client when the run ends stops its host.
    await using IAsyncDisposable engineClient = start.Client;
    IEngine engine = start.Engine;
    bool diarize = start.Diarizing;
    Console.WriteLine("Transcription engine: " + start.Label);
    if (engine is UnavailableEngine unavailable) { Console.WriteLine("Audio only: " + unavailable.Caveat); }
    using PowerWatch power = new();
    power.Start();
    IScreenCapture? screenCapture = null;
    if (screen) {
      screenCapture = new WindowsScreenCapture(Console.Error.WriteLine);
      Console.WriteLine(screenCapture.IsSupported ? "Recording the screen too." : "This PC cannot capture its screen; audio only.");
    }
    Session session = new(new WindowsAudioSources(), engine, new SystemClock(), paths,
      ReadEntitlement(), aac, new DriveSpace(), new PowerEvents(power),
      new SessionOptions { Diarize = diarize, Log = Console.Error.WriteLine, Screen = screenCapture });
    await session.StartAsync().ConfigureAwait(false);
    // A session refused at start exits before any stop is attempted.
    if (session.Phase is SessionPhase.Failed refused) { Console.Error.WriteLine(refused.Message); return 1; }
    Console.WriteLine(seconds is { } bound
      ? $"Recording for {bound.ToString(CultureInfo.InvariantCulture)} s. Press Enter to stop sooner."
      : "Recording. Press Enter to stop.");
    Task enter = WaitForEnter();
    // With no --seconds, the limit never completes.
    Task limit = seconds is { } bound2 ? Task.Delay(TimeSpan.FromSeconds(bound2)) : Task.Delay(-1);
    while (true) {
      // While recording, a POLLER prints the elapsed seconds, the panel text and any notice once a second.
      Task poll = Task.Delay(TimeSpan.FromSeconds(1));
      // Enter, the limit, or the session ending on its own all end the loop. Only the poll tick
      // prints and continues.
      Task woke = await Task.WhenAny(enter, limit, session.Completion, poll).ConfigureAwait(false);
      if (woke != poll) { break; }
      Console.WriteLine("[" + session.ElapsedSeconds.ToString("0", CultureInfo.InvariantCulture) + " s] " + session.PanelText + (session.Notice is { } notice ? " (" + notice + ")" : ""));
    }
    Console.WriteLine("Saving…");
    // Stop is called however the loop ended, including when the session has already completed.
    SessionResult result = await session.StopAsync().ConfigureAwait(false);
    foreach (string caveat in result.Caveats) { Console.WriteLine("Caveat: " + caveat); }
    switch (result.Phase) {
      case SessionPhase.Saved saved:
        Console.WriteLine(saved.Path);
        return 0;
      case SessionPhase.Failed failed:
        Console.Error.WriteLine(failed.Message);
        return 1;
      // Any other phase means nothing was saved.
      default:
        Console.WriteLine("Nothing was recorded.");
        return 1;
    }
  }

  /// <summary>Parses <c>[--seconds N] [--screen]</c>. Pure and testable.</summary>
  public static bool TryParse(string[] args, out int? seconds, out bool screen) {
    seconds = null;
    screen = false;
    for (int i = 0; i < args.Length; i++) {
      switch (args[i]) {
        // A repeated flag fails the parse.
        case "--screen" when !screen: screen = true; break;
        // Only digits are taken, with no sign or spaces, and the number must be at least 1. It
        // also consumes the next argument, and a second --seconds fails.
        case "--seconds" when seconds is null && i + 1 < args.Length && int.TryParse(args[i + 1], NumberStyles.None, CultureInfo.InvariantCulture, out int n) && n > 0: seconds = n; i++; break;
        // An unknown argument, or --seconds without a valid number, rejects the whole line.
        default: return false;
      }
    }
    return true;
  }

  private const string LicencePublicKey = LicenseVerifier.LicensePublicKey;

  // The SAME settings file the product reads, so the CLI records with THIS purchase's pro/free choice.
  // Read directly and tolerantly: a missing, unreadable, or field-less file means free.
  private static Entitlement ReadEntitlement() {
    // DoNotVerify gives the path even when the folder does not exist. The read below then falls
    // back to free.
    string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "AlviVik", "settings.json");
    string? key = null;
    try {
      using JsonDocument document = JsonDocument.Parse(File.ReadAllBytes(path));
      if (document.RootElement.TryGetProperty("licenceKey", out JsonElement node) && node.ValueKind == JsonValueKind.String) { key = node.GetString(); }
    } catch (Exception e) when (e is IOException or UnauthorizedAccessException or JsonException) { /* no file yet → free */ }
    // An empty or non-string key counts as free, just like no file.
    if (string.IsNullOrEmpty(key)) { return Entitlement.Free; }
    // The licence is checked against the build's date, or today's when the build carries none.
    string buildDate = typeof(RecordCli).Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyMetadataAttribute), false).Cast<System.Reflection.AssemblyMetadataAttribute>().FirstOrDefault(a => a.Key == "BuildDate")?.Value ?? DateTime.UtcNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    return LicenseVerifier.EntitlementFor(key, buildDate, LicencePublicKey);
  }

  // Enter stops the run. EOF without a console never completes, so it does not stop it.
  private static Task WaitForEnter() => Task.Run(async () => { if (await Console.In.ReadLineAsync().ConfigureAwait(false) is null) { await Task.Delay(-1).ConfigureAwait(false); } });
}
