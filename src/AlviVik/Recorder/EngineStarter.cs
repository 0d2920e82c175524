using AlviVik.Core.Compute;
using AlviVik.Engine;
using AlviVik.Platform;

namespace AlviVik.App.Recorder;

/// <summary>
/// What has to happen before the app starts its own processes at launch.
/// The probe decides the backend, the model store is checked, and each
/// engine attempt is tried in turn until one loads.
///
/// Running the engine is separated from deciding to run it: every side
/// effect (the probe, the store, the process, the load) is a seam, so the
/// order is tested rather than inferred.
/// </summary>
public static class EngineStarter
{
    /// <summary>
    /// The app's engine, started or explained. One process per app, started
    /// here and nowhere else.
    /// </summary>
    public static Task<EngineStart> StartAsync(Action<string> log)
    {
        ArgumentNullException.ThrowIfNull(log);
        return StartAsync(log, Production(log));
    }

    /// <summary>
    /// An int so that Volatile can read and write it. 1 means a Vulkan attempt failed earlier in
    /// this process. It is never reset.
    /// </summary>
    private static int vulkanFailed;

    /// <summary>
    /// <paramref name="seams"/> is every outside commitment, so the order is
    /// exercised rather than inferred.
    /// </summary>
    internal static async Task<EngineStart> StartAsync(Action<string> log, EngineStarterSeams seams)
    {
        ArgumentNullException.ThrowIfNull(log);
        ArgumentNullException.ThrowIfNull(seams);
        EngineBackend backend;
        try
        {
            // Probe failures other than running out of memory fall back to the processor below.
            backend = seams.Decide();
        }
        catch (Exception ex) when (ex is not OutOfMemoryException)
        {
            // A probe that cannot run should still get the engine an attempt
            // on the processor, rather than the store never consulted and the
            // user told Windows 11 is needed.
            log("Engine: the probe failed (" + ex.Message + "); trying the processor");
            backend = new EngineBackend.Cpu("the probe failed: " + ex.Message);
        }

        log(backend switch
        {
            EngineBackend.Vulkan v => "Engine: Vulkan on " + v.AdapterName + ", the processor if that fails",
            EngineBackend.Cpu cpu => "Engine: the processor (" + cpu.Reason + ")",
            _ => "Engine: none, Windows 11 is needed",
        });

        // Only a successful probe can produce OsTooOld. The fallback above is always Cpu.
        if (backend is EngineBackend.OsTooOld)
        {
            // No engine will load, so the store is not opened.
            return Unavailable(AudioOnlyCaveat.Sentence("AlviVik needs Windows 11"), "AlviVik needs Windows 11");
        }

        // Missing and Damaged end the start before any process is launched. Any other status goes
        // on to the attempts.
        switch (await seams.Models().ConfigureAwait(false))
        {
            case ModelStatus.Missing:
                log("Engine: no models in " + AppPaths.Models + " (opened from inside the zip?)");
                return Unavailable(
                    "AlviVik can't find its speech models. If you opened it from inside the zip, close it, choose Extract all, and open AlviVik.exe from the extracted folder. The installer at downloads.example/windows avoids this.",
                    "the speech models aren't next to the app");
            case ModelStatus.Damaged:
                return Unavailable(
                    "The transcription models are damaged; reinstalling AlviVik repairs them.",
                    "the transcription models are damaged");
        }

        string caveat = AudioOnlyCaveat.FromFault("no engine was tried");
        // When the flag is set, a Vulkan backend yields only the processor attempt.
        foreach (var attempt in EngineChoice.Attempts(backend, seams.VulkanFailedBefore()))
        {
            log($"Engine: starting engine\\{attempt.Folder} on gpu {attempt.Gpu}");
            AttemptOutcome outcome = await seams.Try(attempt).ConfigureAwait(false);
            // Success needs both the engine and the ready message. Loaded always sets the client
            // with them.
            if (outcome is { Engine: { } engine, Ready: { } ready })
            {
                // An empty device name from the host falls back to the probe's adapter name, or
                // "unknown".
                string engineName = attempt.OnGpu
                    ? EngineLabel.GraphicsCard(string.IsNullOrWhiteSpace(ready.Device) ? AdapterName(backend) : ready.Device)
                    : "Processor (no compatible graphics card)";
                log($"Engine: ready, {engineName}, diarizing {(ready.Diarizing ? "on" : "off")}, {ready.VramUsedMiB} MiB of VRAM");
                return new EngineStart(engine, outcome.Client, ready.Diarizing, engineName);
            }

            // A failure without its own caveat keeps the previous one. So after two failures, the
            // last caveat given is reported.
            caveat = outcome.Caveat ?? caveat;
            log("Engine: engine\\" + attempt.Folder + " did not load: " + caveat);
            // The break comes before the Vulkan flag is set, so a card that failed only on damaged
            // models is tried again next time.
            if (outcome.ModelsDamaged)
            {
                // Identical models; the next engine would fail the same way.
                break;
            }
            // Only a failed card attempt sets the flag. A processor failure never does.
            if (attempt.OnGpu)
            {
                seams.RememberVulkanFailed();
            }
        }

        // The caveat is both the note's sentence and the Engine line's reason.
        return Unavailable(caveat, caveat);
    }

    private static string AdapterName(EngineBackend backend) =>
        backend is EngineBackend.Vulkan vulkan ? vulkan.AdapterName : "unknown";

    private static EngineStart Unavailable(string caveat, string reason) =>
        new(new UnavailableEngine(caveat), null, Diarizing: false, EngineLabel.NotAvailable(reason));

    /// <summary>
    /// The production seams: the probe reads the machine, the store is the
    /// store on disk, and <see cref="TryAsync"/> starts and loads an engine.
    /// </summary>
    private static EngineStarterSeams Production(Action<string> log)
    {
        // VulkanFailedBefore and RememberVulkanFailed share the static flag, so every start in the
        // process sees the same answer.
        return new EngineStarterSeams(
            Decide: ComputeProbe.Decide,
            Models: () => new ModelStore(AppPaths.Models).StatusAsync(),
            Try: attempt => TryAsync(attempt, log),
            VulkanFailedBefore: () => Volatile.Read(ref vulkanFailed) != 0,
            RememberVulkanFailed: () => Volatile.Write(ref vulkanFailed, 1));
    }

    /// <summary>
    /// One engine's whole start: the process and its load, and the client
    /// kept if both return.
    /// </summary>
    private static async Task<AttemptOutcome> TryAsync(EngineAttempt attempt, Action<string> log)
    {
        // The manifest must list asr and diar, since they are indexed directly. vad is optional
        // and passes null when absent.
        Dictionary<string, string> models = ModelManifest.Load().ToDictionary(m => m.Key, m => Path.Combine(AppPaths.Models, m.File), StringComparer.Ordinal);
        // The host writes engine.log into this folder, so it must exist before the client starts.
        Directory.CreateDirectory(AppPaths.Logs);

        EngineClient client = new(
            Path.Combine(AppContext.BaseDirectory, OperatingSystem.IsWindows() ? "AlviVik.EngineHost.exe" : "AlviVik.EngineHost"),
            Path.Combine(AppContext.BaseDirectory, "engine", attempt.Folder),
            Path.Combine(AppPaths.Logs, "engine.log"),
            new EngineClientOptions { Log = log });

        try
        {
            await client.StartAsync().ConfigureAwait(false);
            // The load is the only step that reports whether transcription works. Starting the
            // process alone proves nothing.
            ReadyMsg ready = await client.LoadAsync(new LoadMsg(
                models["asr"], models["diar"], attempt.Gpu, DiarGeometry.Fast, VadPath: models.GetValueOrDefault("vad"))).ConfigureAwait(false);

            foreach (string problem in ready.Problems)
            {
                log("Engine: " + problem);
            }

            // A client is only kept with a transcribing engine. Every other path disposes it, so
            // no host outlives a failed attempt.
            if (ready.Transcribing)
            {
                return AttemptOutcome.Loaded(new EngineClientEngine(client), client, ready);
            }

            await client.DisposeAsync().ConfigureAwait(false);
            return AttemptOutcome.Failed(
                AudioOnlyCaveat.FromProblems(ready.Problems),
                modelsDamaged: ready.Problems.Contains("Transcription models · Damaged. Reinstalling AlviVik repairs them."));
        }
        catch (Exception ex) when (ex is EngineFaultException or IOException or InvalidOperationException
            or UnauthorizedAccessException or System.ComponentModel.Win32Exception or TimeoutException)
        {
            await client.DisposeAsync().ConfigureAwait(false);
            // For an engine fault, the caveat uses the fault's own message rather than the
            // exception's.
            return AttemptOutcome.Failed(AudioOnlyCaveat.FromFault(ex is EngineFaultException fault ? fault.Fault.Message : ex.Message));
        }
    }

    /// <summary>
    /// Every outside commitment of <see cref="StartAsync(Action{string})"/>,
    /// passed rather than reached inline. The flag behind VulkanFailedBefore
    /// is process-wide, so a composition that retries does not try a Vulkan
    /// engine again in the same session.
    /// </summary>
    internal sealed record EngineStarterSeams(
        Func<EngineBackend> Decide,
        Func<Task<ModelStatus>> Models,
        Func<EngineAttempt, Task<AttemptOutcome>> Try,
        Func<bool> VulkanFailedBefore,
        Action RememberVulkanFailed);

    /// <summary>
    /// The result of one attempt at an engine. On success both seams are kept
    /// together, so Client is null exactly when Engine is null, by construction
    /// rather than by a check left at the read site.
    /// </summary>
    internal sealed record AttemptOutcome(IEngine? Engine, IAsyncDisposable? Client, ReadyMsg? Ready, string? Caveat, bool ModelsDamaged)
    {
        public static AttemptOutcome Loaded(IEngine engine, IAsyncDisposable client, ReadyMsg ready) =>
            new(engine, client, ready, null, false);

        public static AttemptOutcome Failed(string? caveat, bool modelsDamaged = false) =>
            new(null, null, null, caveat, modelsDamaged);
    }
}
