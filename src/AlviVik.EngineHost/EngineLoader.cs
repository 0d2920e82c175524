using AlviVik.Core.Dictation;
using AlviVik.Engine;

namespace AlviVik.EngineHost;

// Everything a Load does that is not the supervision: check the engine files and the
// models the client sent, build the engine through the factory, load the VAD, and
// turn each failure into a ReadyMsg the client can show.
sealed class EngineLoader
{
    const string ModelsDamaged = "Transcription models · Damaged. Reinstalling AlviVik repairs them.";

    readonly EngineManifest.Result manifest;
    readonly Func<LoadMsg, CreatedEngine> create;
    readonly Func<int, double?> freeGb;
    readonly Func<int> vramUsedMiB;
    readonly Action<string> log;
    readonly IReadOnlyList<ModelFile> models;

    public EngineLoader(EngineManifest.Result manifest, Func<LoadMsg, CreatedEngine> create,
        Func<int, double?> freeGb, Func<int> vramUsedMiB, Action<string> log,
        IReadOnlyList<ModelFile>? models = null)
    {
        this.manifest = manifest;
        this.create = create;
        this.freeGb = freeGb;
        this.vramUsedMiB = vramUsedMiB;
        this.log = log;
        // A null list loads the model manifest.
        this.models = models ?? ModelManifest.Load();
    }

    public LoadResult Load(LoadMsg msg)
    {
        // The client's files first: a host that will not run must not be blamed on
        // the model directory.
        if (!manifest.Ok)
        {
            log("engine files damaged: " + manifest.Problem);
            return Failed("AlviVik's files are damaged. Reinstall it from app-downloads.example.");
        }
        // The key must match exactly one manifest entry or Single throws. The file name comes from
        // the client's path.
        var asr = Store("asr", msg.AsrPath);
        var diar = Store("diar", msg.DiarPath);
        // Only sizes are checked before creating. The SHA-256 pass runs only after a create has
        // failed.
        if (!SizesMatch(asr) || !SizesMatch(diar))
        {
            log("models missing or the wrong size: " + msg.AsrPath + ", " + msg.DiarPath);
            return Failed(ModelsDamaged);
        }
        CreatedEngine created;
        try
        {
            created = create(msg);
        }
        catch (NativeSpeechException e)
        {
            log($"load failed ({e.Kind}): {e.Message}");
            // A failed load is only blamed on the models when one fails its hash.
            if (!HashesMatch(asr) || !HashesMatch(diar))
            {
                log("a model fails its SHA-256");
                return Failed(ModelsDamaged);
            }
            // A non-negative Gpu blames the graphics card and names its free memory when known;
            // otherwise the message is about the PC.
            return Failed(e.Kind == "oom"
                ? msg.Gpu >= 0 ? EngineProblems.ShortOfMemory(freeGb(msg.Gpu)) : "This PC is short of memory. Close some apps, then try again."
                : EngineProblems.CouldNotStart(e.Message));
        }
        var fallback = new List<string>();
        var reason = created.GeometryFallbackReason;
        if (reason != null)
        {
            // The app sees this fixed text; the engine's own reason goes only to the log.
            fallback.Add("diar geometry fell back to v3 default");
            log("diar geometry fell back to the v3 default: " + reason);
        }
        // The VAD is tried only after the engine loaded, and its failure never fails the load.
        var vad = LoadVad(msg.VadPath);
        var ready = new ReadyMsg(true, true, fallback,
            vramUsedMiB(), created.Backend, created.Device, vad is not null);
        return new LoadResult(created.Native, ready, vad);
    }

    // VAD soft-fails: any problem turns it off, never the process. An absent path
    // is not a problem at all.
    SileroModel? LoadVad(string? path)
    {
        if (string.IsNullOrEmpty(path)) return null;
        var file = models.FirstOrDefault(m => m.Key == "vad");
        try
        {
            var info = new FileInfo(path);
            // The size check applies only when the manifest has a "vad" entry.
            if (!info.Exists || file is not null && info.Length != file.Bytes)
            {
                log($"voice activity off: {path} is missing or the wrong size");
                return null;
            }
            var vad = SileroModel.Load(path);
            log($"voice activity: Silero {vad.Version}");
            return vad;
        }
        catch (Exception e) when (e is SileroModelException or IOException or UnauthorizedAccessException)
        {
            log("voice activity off: " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// Not transcribing, not diarizing, no engine and no VAD: only the one problem for the app to
    /// show.
    /// </summary>
    static LoadResult Failed(string problem) => new(null,
        new ReadyMsg(false, false, new[] { problem }, 0, "", null, false));

    (ModelStore Store, ModelFile File) Store(string key, string path)
    {
        // with replaces only the file name and keeps the manifest's size and hash.
        var file = models.Single(m => m.Key == key) with { File = Path.GetFileName(path) };
        // GetDirectoryName gives null for a root path; "." is used then.
        return (new ModelStore(Path.GetDirectoryName(Path.GetFullPath(path)) ?? ".", new[] { file }), file);
    }

    /// <summary>
    /// Blocks on the async check, because Load itself is synchronous.
    /// </summary>
    static bool SizesMatch((ModelStore Store, ModelFile) m) =>
        m.Store.StatusAsync().GetAwaiter().GetResult() == ModelStatus.Ready;

    static bool HashesMatch((ModelStore Store, ModelFile) m) =>
        m.Store.VerifyAsync(m.Item2).GetAwaiter().GetResult();
}
