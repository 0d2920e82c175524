/*
 * Builds a DictationController from concrete parts: a pill window, Windows audio sources, a
 * clipboard inserter, the recorder's dictation engine, vocabulary aliases and the settings flag.
 * Each seam is a delegate or object that the controller calls later, so the values are read live,
 * not captured here. HookKeys adapts a DictationHook to the key interface by forwarding its
 * events, flags and start/stop calls.
 */
using AlviVik.App.Desktop;
using AlviVik.App.Recorder;
using AlviVik.Core.Dictation;
using AlviVik.Core.Transcript;
using AlviVik.Platform.Dictation;
using AlviVik.Ui.Services;
using AlviVik.Ui.ViewModels;

namespace AlviVik.App.Dictation;

/// <summary>
/// Builds the controller and wires its seams to the real parts.
/// </summary>
internal static class DictationHost
{
    public static DictationController Create(SessionRecorder recorder,
        Ui.Services.SettingsFile settings, Action<string> log)
    {
        // One pill instance is shared by Pill and the inserter, because the inserter opens the
        // clipboard with the pill's window handle.
        var pill = new AvaloniaPill();
        var sources = new WindowsAudioSources();

        var vocabulary = Path.Combine(recorder.StoreRoot, "vocabulary.md");

        var parts = new DictationParts(
            Keys: new HookKeys(),
            Pill: pill,
            Target: DictationTarget.Read,
            Inserter: new ClipboardInserter(pill, log),
            CreateMic: sources.CreateMic,
            Engine: recorder.DictationEngine,
            RecordingBusy: () => recorder.Snapshot.Phase is RecorderPhase.Recording
                or RecorderPhase.Transcribing or RecorderPhase.Finishing,
            Aliases: () =>
                // Read the live file each time: editing the vocabulary
                // needs no restart.
                AlviVik.App.Recorder.Session.ReadAliases(vocabulary, log),
            Enabled: settings.ReadDictationEnabled);

        return new DictationController(parts, log, null);
    }

    private sealed class HookKeys : IDictationKeys
    {
        /// <summary>
        /// Each HookKeys owns its own hook, and handlers added through its events attach directly
        /// to that hook.
        /// </summary>
        private readonly DictationHook _hook = new();
        public event Action? DoubleTapped { add => _hook.DoubleTapped += value; remove => _hook.DoubleTapped -= value; }
        public event Action? Escaped { add => _hook.Escaped += value; remove => _hook.Escaped -= value; }
        public bool Dictating { get => _hook.Dictating; set => _hook.Dictating = value; }
        public bool Running => _hook.Running;
        public void Start() => _hook.Start();
        public void Stop() => _hook.Stop();
    }
}
