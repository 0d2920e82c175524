namespace AlviVik.Engine.Native;

using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using System.Text;

/// <summary>What is handed to the engine in place of a user's model path.</summary>
public static partial class ModelPath
{
    [LibraryImport("kernel32.dll", EntryPoint = "GetShortPathNameW", SetLastError = true, StringMarshalling = StringMarshalling.Utf16)]
    private static unsafe partial uint GetShortPathNameW(string longPath, char* shortPath, uint length);


    /// <summary>The path a model path becomes when the engine is handed it.</summary>
    /// <remarks>
    /// A path that is all ASCII is handed over as it is. Any other is replaced by its 8.3 short name when that name is all ASCII, and is otherwise passed through unchanged.
    /// </remarks>
    public static string ForNative(string path) => ForNative(path, ShortName);

    internal static string ForNative(string path, Func<string, string?> shortName)
    {
        if (Ascii.IsValid(path))
        {
            return path;
        }

        var alias = shortName(path);
        return alias is not null && Ascii.IsValid(alias) ? alias! : path;
    }

    /// <summary>The path's 8.3 name, or null when the volume has none.</summary>
    internal static unsafe string? ShortName(string path)
    {
        // Only Windows has 8.3 names; elsewhere the path is handed over as it is.
        if (!OperatingSystem.IsWindows())
        {
            return null;
        }

        var required = GetShortPathNameW(path, null, 0);
        if (required == 0)
        {
            return null;
        }

        var buffer = new char[(int)required];
        fixed (char* b = buffer)
        {
            var written = GetShortPathNameW(path, b, required);
            return written != 0 && written < required ? new string(buffer, 0, (int)written) : null;
        }
    }
}
