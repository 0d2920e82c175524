using System.IO;
using AlviVik.Core.Text;

namespace AlviVik.Core.Store;

/// <summary>Thrown when a commit finds its part file gone.</summary>
public sealed partial class InboxCommitException : Exception
{
    /// <summary>The name of the part file that is gone.</summary>
    public string PartName { get; }
}

/// <summary>The vocabulary shared by every capture writer's commit step.</summary>
public static class InboxCommit
{
    /// <summary>What a commit has to do first, by how things stand when it gets there.</summary>
    public static InboxCommitAction Action(bool partFileExists)
        => partFileExists ? InboxCommitAction.Commit : InboxCommitAction.RefusePartFileMissing;

    /// <summary>Move a part file into place as a recording/sidecar pair: the audio first, then the sidecar, each over whatever a previous pass left behind.</summary>
    public static void Commit(string partPath, string audio, string sidecar, byte[] sidecarJson)
    {
        // A missing part file is reported as such, not retried.
        if (Action(ExistsFollowingLinks(partPath)) == InboxCommitAction.RefusePartFileMissing)
        {
            // Only the file name goes into the exception, not the directory it was in.
            throw new InboxCommitException(Path.GetFileName(partPath));
        }

        // Whatever occupies the destination is displaced first.
        TryDelete(audio);
        // File.Move does not overwrite, so if the delete above failed quietly, this throws rather
        // than replacing what is there.
        File.Move(partPath, audio);

        // The sidecar goes through its own part file, so it never lands half written.
        string sidecarPart = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(sidecar))!, "." + Path.GetFileName(sidecar) + ".part");
        // The part file sits beside the sidecar, so the final move is a rename within one
        // directory.
        File.WriteAllBytes(sidecarPart, sidecarJson);

        // The old sidecar is removed only once the new bytes are fully written, and only after the
        // audio is in place.
        TryDelete(sidecar);
        File.Move(sidecarPart, sidecar);
    }

    /// <summary>Whether <paramref name="path"/> exists, following symlinks; a dangling link, or one that cannot be followed, reads as absent.</summary>
    internal static bool ExistsFollowingLinks(string path)
    {
        FileSystemInfo info = new FileInfo(path);
        try
        {
            if (info.LinkTarget is null)
            {
                return File.Exists(path) || Directory.Exists(path);
            }
            // Follows the whole chain of links to the last target, not just one hop.
            FileSystemInfo? resolved = info.ResolveLinkTarget(returnFinalTarget: true);
            if (resolved is null) return false;
            return File.Exists(resolved.FullName) || Directory.Exists(resolved.FullName);
        }
        catch (IOException) { return false; }
        catch (UnauthorizedAccessException) { return false; }
    }

    private static void TryDelete(string path)
    {
        try
        {
            if (Directory.Exists(path)) Directory.Delete(path, recursive: true);
            else File.Delete(path);
        }
        catch (IOException) { }
        catch (UnauthorizedAccessException) { }
    }

    /// <summary>UTF-8 bytes of a sidecar's JSON text.</summary>
    public static byte[] Bytes(string json) => StrictUtf8.Bytes(json);
}
