using System.Collections;
using System.Globalization;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using AlviVik.Audio;
using AlviVik.Core.Store;
using AlviVik.Core.Text;
using AlviVik.Engine;
using AlviVik.Engine.Native;
using AlviVik.Platform;

namespace AlviVik.EngineHost;

/// The host's start, in two forms. The app's: "&lt;engine folder&gt; &lt;log file&gt; &lt;pipe name&gt; &lt;update ms&gt;", after
/// which the host serves the pipe until the app closes it. And "&lt;file.wav&gt;": what dictation would do with a
/// recording, as JSON on standard output.
internal static class Program
{
    /// The library NemoNative imports, loaded only from a verified engine folder.
    private const string LibraryName = "nemo_speech_asr_c";

    /// How long the app's pipe has to be there, in ms.
    private const int ConnectTimeout = 30_000;

    public static async Task<int> Main(string[] args)
    {
        // One argument selects the recording report; any count other than one or four is a usage
        // error with exit code 2.
        if (args.Length == 1)
            return Dictate(args[0]);
        if (args.Length != 4)
        {
            Console.Error.WriteLine("usage: AlviVik.EngineHost <engine folder> <log file> <pipe name> <update ms>");
            Console.Error.WriteLine("       AlviVik.EngineHost <file.wav>");
            return 2;
        }

        var engineDir = args[0];
        using var log = new EngineLog(args[1]);
        log.Write($"host started, process {Environment.ProcessId}");
        // Null until the first load message, so before then the loader sees no free VRAM figure
        // and 0 MiB used.
        HostVram? vram = null;
        var loader = new EngineLoader(Verify(engineDir), msg => Create(engineDir, msg),
            _ => vram?.FreeGb(), () => vram?.UsedMiB() ?? 0, log.Write);
        await using var pipe = new NamedPipeClientStream(".", args[2], PipeDirection.InOut,
            PipeOptions.Asynchronous | PipeOptions.CurrentUserOnly);
        // Throws TimeoutException if the app's pipe is not there within 30 s, and nothing here
        // catches it, so the host ends.
        await pipe.ConnectAsync(ConnectTimeout).ConfigureAwait(false);
        // The update interval is parsed only after connecting, and a non-numeric value throws
        // FormatException.
        var timings = new HostTimings { UpdateInterval = TimeSpan.FromMilliseconds(int.Parse(args[3], CultureInfo.InvariantCulture)) };
        var session = new HostSession(pipe, msg =>
        {
            // The first load message's GPU picks the VRAM probe, and later loads with another GPU
            // keep that probe.
            vram ??= HostVram.Open(msg.Gpu);
            return loader.Load(msg);
        }, () => Phrases(log.Write), log.Write, timings);
        await session.RunAsync().ConfigureAwait(false);
        vram?.Dispose();
        log.Write("host exiting");
        return 0;
    }

    /// Checks the engine folder's files; only a folder that passes is where the speech library is loaded from.
    internal static EngineManifest.Result Verify(string engineDir)
    {
        var manifest = EngineManifest.Verify(engineDir);
        if (manifest.Ok)
        {
            // An absolute path, so loading does not depend on the current directory.
            var library = Path.Combine(Path.GetFullPath(engineDir), manifest.Library!);
            NativeLibrary.SetDllImportResolver(typeof(NemoSpeech).Assembly,
                (name, _, _) => name == LibraryName ? NativeLibrary.Load(library) : 0);
        }
        return manifest;
    }

    private static CreatedEngine Create(string engineDir, LoadMsg msg)
    {
        var speech = NemoSpeech.Create(msg.AsrPath, msg.DiarPath, msg.Gpu, msg.Geometry);
        return new(speech, speech.GeometryFallbackReason, EngineFolder.Backend(engineDir, msg.Gpu));
    }

    /// The terms of the store's vocabulary.md, the phrases recognition is steered toward. Read at every open, so
    /// an edit counts from the next recording or dictation; a file that cannot be read steers nothing.
    private static IReadOnlyList<string> Phrases(Action<string> log)
    {
        var environment = Environment.GetEnvironmentVariables().Cast<DictionaryEntry>()
            .ToDictionary(e => (string)e.Key, e => (string?)e.Value, StringComparer.Ordinal);
        var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        var path = Path.Combine(Store.Open(null, environment, home).Root, Vocabulary.FileName);
        try
        {
            if (!File.Exists(path))
                return [];
            // Null means the bytes are not valid UTF-8, and then no phrases are used.
            var text = StrictUtf8.Decode(File.ReadAllBytes(path));
            if (text is null)
            {
                log(Vocabulary.FileName + " is not UTF-8, no phrases");
                return [];
            }
            return Vocabulary.Parse(text).Select(t => t.Text).ToList();
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            log($"{Vocabulary.FileName} unreadable, no phrases: {e.Message}");
            return [];
        }
    }

    /// Dictation measured over a recording, with the processor's engine beside the host and the models in the
    /// models folder. The report goes to standard output, everything else to standard error.
    private static int Dictate(string wav)
    {
        float[] pcm;
        try
        {
            pcm = WavFile.Read16kMono(wav);
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException or InvalidDataException)
        {
            Console.Error.WriteLine(wav + ": " + e.Message);
            return 1;
        }

        // Blocking here is fine because this form never opens the pipe.
        if (new ModelStore(AppPaths.Models).StatusAsync().GetAwaiter().GetResult() != ModelStatus.Ready)
        {
            Console.Error.WriteLine("The speech models in " + AppPaths.Models + " are missing or damaged.");
            return 1;
        }
        // "asr" and "diar" must be in the manifest or the indexer throws. "vad" is optional and
        // passes null when absent.
        var models = ModelManifest.Load().ToDictionary(m => m.Key, m => Path.Combine(AppPaths.Models, m.File), StringComparer.Ordinal);
        var engineDir = Path.Combine(AppContext.BaseDirectory, "engine", EngineBackends.Cpu);
        // A CPU engine folder gives no VRAM to report, so free is null and used is 0.
        var loaded = new EngineLoader(Verify(engineDir), msg => Create(engineDir, msg), _ => null, () => 0, Console.Error.WriteLine)
            .Load(new LoadMsg(models["asr"], models["diar"], -1, DiarGeometry.Fast, models.GetValueOrDefault("vad")));
        if (loaded.Native is null)
        {
            foreach (var problem in loaded.Ready.Problems)
                Console.Error.WriteLine(problem);
            return 1;
        }

        // The report is printed before the native engine is disposed.
        using (loaded.Native)
            Console.WriteLine(DictateFile.Measure(loaded.Native, pcm, loaded.Vad, Phrases(Console.Error.WriteLine)).ToJson());
        return 0;
    }
}
