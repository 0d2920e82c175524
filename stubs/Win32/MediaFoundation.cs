// Stand-in for the Windows interop that Microsoft.Windows.CsWin32 generates from the Win32
// metadata; the generator is not served here. Declares, in CsWin32's shape and namespaces, only
// the Media Foundation types, members and values the project's interop files use. COM interfaces
// list only the members those files call, so their vtables are not Windows' own; the code that
// reaches them runs on Windows only.

using global::System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Windows.Win32.System.Com.StructuredStorage;

namespace Windows.Win32.Media.MediaFoundation
{
    [ComImport]
    [Guid("2CD2D921-C447-44A7-A13C-4ADABFC247E3")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IMFAttributes
    {
        unsafe void GetItem(Guid* guidKey, [Optional] PROPVARIANT_unmanaged* pValue);

        unsafe void GetItemType(Guid* guidKey, MF_ATTRIBUTE_TYPE* pType);

        unsafe void CompareItem(Guid* guidKey, in PROPVARIANT Value, BOOL* pbResult);

        unsafe void Compare(IMFAttributes? pTheirs, MF_ATTRIBUTES_MATCH_TYPE MatchType, BOOL* pbResult);

        unsafe void GetUINT32(Guid* guidKey, out uint punValue);

        unsafe void GetUINT64(Guid* guidKey, out ulong punValue);

        unsafe void GetDouble(Guid* guidKey, out double pfValue);

        unsafe void GetGUID(Guid* guidKey, Guid* pguidValue);

        unsafe void GetStringLength(Guid* guidKey, out uint pcchLength);

        unsafe void GetString(Guid* guidKey, PWSTR pwszValue, uint cchBufSize, [Optional] uint* pcchLength);

        unsafe void GetAllocatedString(Guid* guidKey, PWSTR* ppwszValue, out uint pcchLength);

        unsafe void GetBlobSize(Guid* guidKey, out uint pcbBlobSize);

        unsafe void GetBlob(Guid* guidKey, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] pBuf, uint cbBufSize, [Optional] uint* pcbBlobSize);

        unsafe void GetAllocatedBlob(Guid* guidKey, byte** ppBuf, out uint pcbSize);

        unsafe void GetUnknown(Guid* guidKey, Guid* riid, out void* ppv);

        unsafe void SetItem(Guid* guidKey, in PROPVARIANT Value);

        unsafe void DeleteItem(Guid* guidKey);

        /// <summary>
        /// Windows' IMFAttributes also declares DeleteAllItems between DeleteItem and SetUINT32,
        /// and LockStore, UnlockStore and GetCount before GetItemByIndex. So from SetUINT32 onward,
        /// each slot here holds a different method than Windows puts there.
        /// </summary>
        unsafe void SetUINT32(Guid* guidKey, uint unValue);

        unsafe void SetUINT64(Guid* guidKey, ulong unValue);

        unsafe void SetDouble(Guid* guidKey, double fValue);

        unsafe void SetGUID(Guid* guidKey, Guid* guidValue);

        unsafe void SetString(Guid* guidKey, PCWSTR wszValue);

        unsafe void SetBlob(Guid* guidKey, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] pBuf, uint cbBufSize);

        unsafe void SetUnknown(Guid* guidKey, [MarshalAs(UnmanagedType.IUnknown)] object? pUnknown);

        unsafe void GetItemByIndex(uint unIndex, Guid* pguidKey, [Optional] PROPVARIANT_unmanaged* pValue);
    }

    [ComImport]
    [Guid("44AE0FA8-EA31-4109-8D2E-4CAE4997C555")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IMFMediaType : IMFAttributes
    {
    }

    [ComImport]
    [Guid("C40A00F2-B93A-4D80-AE8C-5A1C634F58E4")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IMFSample : IMFAttributes
    {
        void AddBuffer(IMFMediaBuffer pBuffer);

        void SetSampleTime(long hnsSampleTime);

        void SetSampleDuration(long hnsSampleDuration);
    }

    [ComImport]
    [Guid("045FA593-8799-42B8-BC8D-8968C6453507")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IMFMediaBuffer
    {
        unsafe void Lock(byte** ppbBuffer, [Optional] uint* pcbMaxLength, [Optional] uint* pcbCurrentLength);

        void Unlock();

        /// <summary>
        /// Windows' IMFMediaBuffer declares GetCurrentLength between Unlock and SetCurrentLength,
        /// and GetMaxLength after it.
        /// </summary>
        void SetCurrentLength(uint cbCurrentLength);
    }

    [ComImport]
    [Guid("EB533D5D-2DB6-40F8-97A9-494692014F07")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IMFDXGIDeviceManager
    {
        void CloseDeviceHandle(HANDLE hDevice);

        unsafe void GetVideoService(HANDLE hDevice, Guid* riid, out void* ppService);

        unsafe void LockDevice(HANDLE hDevice, Guid* riid, void** ppUnkDevice, BOOL fBlock);

        unsafe void OpenDeviceHandle(HANDLE* phDevice);

        void TestDevice(HANDLE hDevice);

        void UnlockDevice(HANDLE hDevice, BOOL fSaveState);
    }

    [ComImport]
    [Guid("AD4C1B00-4BF7-422F-9175-756693D9130D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IMFByteStream
    {
        unsafe void IsEndOfStream(BOOL* pfEndOfStream);

        void Read([Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] pb, uint cb, out uint pcbRead);

        void Write([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] pb, uint cb, out uint pcbWritten);
    }

    /// <summary>
    /// Windows' MF_ATTRIBUTE_TYPE names values such as UINT32, GUID, STRING and BLOB; this stub
    /// names none.
    /// </summary>
    internal enum MF_ATTRIBUTE_TYPE
    {
    }
}
