namespace AlviVik.Core.Store;

using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using AlviVik.Core.Text;

/// <summary>
/// The README the app drops at the root of a store it opens — what each folder is for, who
/// wrote which file, and why nothing here is deleted for a reader. Embedded as StoreReadme.md.
/// </summary>
public static class StoreReadme
{
    public static string Text { get; } = LoadResource("StoreReadme.md");

    /// <summary>
    /// True when the file at <paramref name="path"/> is a README this build shipped at some
    /// point — matched by content, never by name, so a copy the user edited is not taken for one.
    /// </summary>
    public static bool IsPreviouslyShipped(string path)
    {
        FileInfo info = new(path);
        if (!info.Exists || info.LinkTarget is not null || info.Length > 65_536) return false;
        byte[] data;
        try { data = File.ReadAllBytes(path); }
        catch (Exception error) when (error is IOException or UnauthorizedAccessException) { return false; }
        return PreviouslyShippedDigests.Contains(Sha256Hex(data));
    }

    public static string Sha256Hex(byte[] data) => Convert.ToHexStringLower(SHA256.HashData(data));

    internal static string LoadResource(string name)
    {
        using Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name)
            ?? throw new InvalidOperationException("missing embedded resource " + name);
        using MemoryStream buffer = new();
        stream.CopyTo(buffer);
        return StrictUtf8.Encoding.GetString(buffer.ToArray());
    }

    /// <summary>
    /// SHA-256 of every README an earlier build wrote into a store, so that such a copy is
    /// recognised whichever app left it behind.
    /// </summary>
    public static readonly IReadOnlySet<string> PreviouslyShippedDigests = new HashSet<string>(StringComparer.Ordinal)
    {
        "b46e501cf3204eb1b071e1207ca8f9947b47871b359cac05d784ac797e975954",
        "ccdac888ea9c02339a63780004811d5ccb451fddff46221e9d569eb033745e22",
        "116a983b71702694d5a76b98329da59d42b07958933ee334371819a4219d2313",
        "3d4d1d72f162188808a7dfd3f9a557dc831b46b6b0dfeb64a027cd79da0bf879",
        "c34d580589050bd9af57839ce8b0fdfbd7f66d47978e45d089a666d99aa73769",
        "ab781da6e47e7a4514620d1d03bd95733e2f8fc4c8cb85a042e4f871cfcbab96",
        "2b9bbc381f6184fa2e9100bc9de5d48dd80172a0210bd0cedcc18c085a05a3c6",
        "6303f355c82e411f7e05c8e406df41528aecf6c982226f523a393df90f40917c",
        "63b7d59682cfaa782daa9ffc28d3661aca12cae556a2a67b2592b5a48ced6cf5",
        "7562cc742255b7ac0f50af8ba4398286fc701ab78129d99ffe29c4f4c944954c",
        "d2644c47dbb62d11824014ed92564753a5c0e6f71dd568d39e6a89e43600b877",
        "99a107576b10694a4cb0b9662e7394e2fcb5c1501c1669e3f4e7f0d64092255b",
        "b5ed05afc9b89c8fbbd55364bec98cca598ebb13746919aa39b09ca0a41dc1e5",
    };
}
