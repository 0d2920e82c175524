namespace AlviVik.Core.Dictation;

/// <summary>Classic clipboard formats, as the OS names them (CF_*). The clipboard swap walks
/// the format enumeration, so nothing here needs to be exhaustive; the numeric values are
/// the point, since every backend speaks them.</summary>
public static class ClipboardFormats
{
    public const uint Text = 1;
    public const uint Bitmap = 2;
    public const uint MetafilePict = 3;
    public const uint OemText = 7;
    public const uint Dib = 8;
    public const uint Palette = 9;
    public const uint UnicodeText = 13;
    public const uint EnhMetafile = 14;
    public const uint HDrop = 15;
    public const uint Locale = 16;
    public const uint DibV5 = 17;
    public const uint OwnerDisplay = 0x0080;
    public const uint DspText = 0x0081;
    public const uint DspBitmap = 0x0082;
    public const uint DspMetafilePict = 0x0083;
    public const uint DspEnhMetafile = 0x008E;
    /// <summary>
    /// Both bounds are inclusive: 0x0200..0x02FF is 256 ids, all skipped by ShouldSave.
    /// </summary>
    public const uint PrivateFirst = 0x0200;
    public const uint PrivateLast = 0x02FF;
    public const uint GdiObjFirst = 0x0300;
    public const uint GdiObjLast = 0x03FF;

    /// <summary>
    /// The names of the registered content-flag formats, whose presence on the clipboard
    /// says whether the source allows keeping its content.
    /// </summary>
    public const string ExcludeFromHistoryName = "ExcludeClipboardContentFromMonitorProcessing";
    /// <summary>
    /// These are matched by name, so the strings must keep the OS spelling exactly.
    /// </summary>
    public const string CanIncludeInHistoryName = "CanIncludeInClipboardHistory";
    public const string CanUploadToCloudName = "CanUploadToCloudClipboard";

    /// <summary>
    /// Formats never worth saving and restoring: handles and display-only private formats
    /// are either useless to re-set or actively harmful.
    /// </summary>
    public static bool ShouldSave(uint format) => format switch
    {
        0 => false,
        Bitmap or MetafilePict or Palette
            or EnhMetafile or OwnerDisplay
            or DspBitmap or DspMetafilePict
            or DspEnhMetafile => false,          // handles and display-only pictures
        >= PrivateFirst and <= PrivateLast => false,
        >= GdiObjFirst and <= GdiObjLast => false,
        _ => true,
    };
}
