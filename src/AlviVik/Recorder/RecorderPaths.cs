using AlviVik.Core.Screen;

namespace AlviVik.App.Recorder;

/// <summary>
/// Where a recording lives on its way to a note: hidden working files in
/// <see cref="Recording"/>, then the store's inbox. The names are the ones the launch sweep
/// recognises, so what a crash leaves is found again.
/// </summary>
public sealed record RecorderPaths(string Recording, string StoreRoot)
{
    /// <summary>
    /// Built anew on every read, so the inbox always follows what Store makes of StoreRoot. Nothing
    /// here is cached.
    /// </summary>
    public string Inbox => new AlviVik.Core.Store.Store(StoreRoot).InboxDir;

    /// <summary>The encoder's output, until it is moved into the inbox.</summary>
    public string Encoding(string stem) => Path.Combine(Recording, "." + stem + ".encoding.m4a");

    /// <summary>The audio as it is recorded.</summary>
    public string PartWav(string stem) => Path.Combine(Recording, "." + stem + ".part.wav");

    /// <summary>The screen video as it is recorded.</summary>
    public string ScreenPart(string stem) => Path.Combine(Recording, ScreenVideo.PartName(stem));
}
