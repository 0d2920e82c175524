namespace AlviVik.Ui.Services;

/// <summary>
/// Everything the window reaches outside itself, handed in by the program's start so the views
/// and view models never build a recorder, an updater or a store of their own (tests hand in fakes).
/// </summary>
public sealed class UiServices
{
    /// <summary>
    /// The five core services are required and checked here, so a missing one fails at startup
    /// rather than in a view. Clock and Shell have defaults; Dictation and ListenForOpen may stay
    /// null.
    /// </summary>
    public UiServices(IRecorder recorder, IUpdater updates, NoteLibrary library, SettingsFile settings, AppInfo info)
    {
        ArgumentNullException.ThrowIfNull(recorder);
        ArgumentNullException.ThrowIfNull(updates);
        ArgumentNullException.ThrowIfNull(library);
        ArgumentNullException.ThrowIfNull(settings);
        ArgumentNullException.ThrowIfNull(info);
        Recorder = recorder;
        Updates = updates;
        Library = library;
        Settings = settings;
        Info = info;
    }

    public IRecorder Recorder { get; }

    public IUpdater Updates { get; }

    public NoteLibrary Library { get; }

    public SettingsFile Settings { get; }

    public AppInfo Info { get; }

    /// <summary>The time the library's day sections and the note's date are told in.</summary>
    public TimeProvider Clock { get; init; } = TimeProvider.System;

    /// <summary>
    /// Defaults to the real desktop hand-off; an init can replace it.
    /// </summary>
    public Shell Shell { get; init; } = new();

    /// <summary>The double-tap dictation, where this build has it.</summary>
    public IDictation? Dictation { get; init; }

    /// <summary>Registers what a second launch (or the URL scheme) does: open the notch.</summary>
    public Action<Action>? ListenForOpen { get; init; }
}

/// <summary>The running build: its version, and the build date the licence is judged against.</summary>
public sealed record AppInfo(string Version, string BuildDate);
