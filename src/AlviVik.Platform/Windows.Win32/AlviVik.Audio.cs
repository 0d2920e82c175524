/*
 * Declares the native shapes needed to reach Media Foundation's source reader and sink writer,
 * along with the COM type-information and property-variant structures that travel with them. Each
 * interface is bound to a COM object by its GUID, and calls go through the native vtable. Because
 * of that, the method order in each interface and the field order and offsets in each struct must
 * match the native definitions exactly. The structs hold no logic: callers fill or read them
 * around the interface calls, for example by passing an MF_SINK_WRITER_STATISTICS pointer to
 * IMFSinkWriter.GetStatistics. Explicit-layout structs model C unions: every member sits at offset
 * zero, and only one member is meaningful at a time.
 */
namespace Windows.Win32.Media.MediaFoundation
{

/// <summary>
/// Snapshot of one sink writer stream's progress, filled in by IMFSinkWriter.GetStatistics through
/// a pointer; the caller sets only cb and reads the rest after the call.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct MF_SINK_WRITER_STATISTICS
{
	/// <summary>
	/// Must hold the byte size of this struct, for example from sizeof, before the call; Media
	/// Foundation checks it to know which layout the caller expects, and a wrong value makes the
	/// call fail.
	/// </summary>
	internal uint cb;

	/// <summary>
	/// Timestamps here use the Media Foundation time base of 100 nanoseconds, so 10,000,000 equals
	/// one second and 5,000,000 is half a second.
	/// </summary>
	internal long llLastTimestampReceived;

	internal long llLastTimestampEncoded;

	internal long llLastTimestampProcessed;

	internal long llLastStreamTickReceived;

	internal long llLastSinkSampleRequest;

	/// <summary>
	/// Sample counts for the three stages; comparing them shows how far a stage lags, e.g. 120
	/// received and 100 encoded means 20 samples are still ahead of the encoder.
	/// </summary>
	internal ulong qwNumSamplesReceived;

	internal ulong qwNumSamplesEncoded;

	internal ulong qwNumSamplesProcessed;

	internal ulong qwNumStreamTicksReceived;

	/// <summary>
	/// Bytes queued at the moment of the call, held in 32 bits, unlike the 64-bit running total of
	/// processed bytes below.
	/// </summary>
	internal uint dwByteCountQueued;

	internal ulong qwByteCountProcessed;

	internal uint dwNumOutstandingSinkSampleRequests;

	/// <summary>
	/// Average rates, one for each stage, matching the received, encoded and processed timestamps
	/// above.
	/// </summary>
	internal uint dwAverageSampleRateReceived;

	internal uint dwAverageSampleRateEncoded;

	internal uint dwAverageSampleRateProcessed;
}
}
namespace Windows.Win32.Media.MediaFoundation
{

/// <summary>
/// Source reader binding, which pulls samples from a media source one stream at a time. Calls
/// dispatch by vtable slot after the three IUnknown slots, so inserting or reordering a method
/// shifts every later slot and makes each call reach the wrong native function.
/// </summary>
[global::System.Runtime.InteropServices.ComImport]
[global::System.Runtime.InteropServices.Guid("70AE66F2-C809-4E4F-8915-BDCB406B7993")]
[global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
[global::System.Runtime.Versioning.SupportedOSPlatform("windows6.1")]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal interface IMFSourceReader
{
	/// <summary>
	/// The result is written through the pointer, so the caller supplies storage such as the
	/// address of a local BOOL.
	/// </summary>
	unsafe void GetStreamSelection(uint dwStreamIndex, global::Windows.Win32.Foundation.BOOL* pfSelected);

	void SetStreamSelection(uint dwStreamIndex, global::Windows.Win32.Foundation.BOOL fSelected);

	/// <summary>
	/// Enumerates the formats a stream offers: call with dwMediaTypeIndex 0, 1, 2 and so on until
	/// the native side reports no more items. Because the method returns void, that failure HRESULT
	/// surfaces as an exception.
	/// </summary>
	void GetNativeMediaType(uint dwStreamIndex, uint dwMediaTypeIndex, out global::Windows.Win32.Media.MediaFoundation.IMFMediaType ppMediaType);

	void GetCurrentMediaType(uint dwStreamIndex, out global::Windows.Win32.Media.MediaFoundation.IMFMediaType ppMediaType);

	/// <summary>
	/// pdwReserved may be null; when the requested type differs from the native type, the reader
	/// inserts a decoder to produce it.
	/// </summary>
	unsafe void SetCurrentMediaType(uint dwStreamIndex, [global::System.Runtime.InteropServices.Optional] uint* pdwReserved, global::Windows.Win32.Media.MediaFoundation.IMFMediaType pMediaType);

	/// <summary>
	/// guidTimeFormat points at the time-format GUID; GUID_NULL means the PROPVARIANT carries a
	/// 64-bit position in 100-nanosecond units.
	/// </summary>
	unsafe void SetCurrentPosition(global::System.Guid* guidTimeFormat, in global::Windows.Win32.System.Com.StructuredStorage.PROPVARIANT varPosition);

	/// <summary>
	/// Every out value is an optional raw pointer, so callers pass addresses of locals, or null for
	/// values they skip. The sample arrives as an unmanaged pointer holding a reference the caller
	/// owns and must release; it can be null even on success, for example when pdwStreamFlags
	/// reports end of stream.
	/// </summary>
	unsafe void ReadSample(uint dwStreamIndex, uint dwControlFlags, [global::System.Runtime.InteropServices.Optional] uint* pdwActualStreamIndex, [global::System.Runtime.InteropServices.Optional] uint* pdwStreamFlags, [global::System.Runtime.InteropServices.Optional] long* pllTimestamp, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Media.MediaFoundation.IMFSample_unmanaged** ppSample);

	/// <summary>
	/// Discards samples still pending for the given stream.
	/// </summary>
	void Flush(uint dwStreamIndex);

	/// <summary>
	/// Returns a raw interface pointer for the requested IID, and the caller owns that reference.
	/// </summary>
	unsafe void GetServiceForStream(uint dwStreamIndex, global::System.Guid* guidService, global::System.Guid* riid, out void* ppvObject);

	/// <summary>
	/// The returned PROPVARIANT belongs to the caller, who must clear it to free any memory it
	/// points to.
	/// </summary>
	unsafe void GetPresentationAttribute(uint dwStreamIndex, global::System.Guid* guidAttribute, out global::Windows.Win32.System.Com.StructuredStorage.PROPVARIANT pvarAttribute);
}
}
namespace Windows.Win32.Media.MediaFoundation
{

/// <summary>
/// Seek origins with values 0 and 1: relative to the start of the stream or to the current
/// position.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal enum MFBYTESTREAM_SEEK_ORIGIN
{
	msoBegin,
	msoCurrent
}
}
namespace Windows.Win32.Media.MediaFoundation
{

/// <summary>
/// Matching modes for comparing two IMFAttributes stores; the explicit values equal the native
/// constants, so they cross the boundary unchanged.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal enum MF_ATTRIBUTES_MATCH_TYPE
{
	MF_ATTRIBUTES_MATCH_OUR_ITEMS = 0,
	MF_ATTRIBUTES_MATCH_THEIR_ITEMS = 1,
	MF_ATTRIBUTES_MATCH_ALL_ITEMS = 2,
	/// <summary>
	/// Intersection compares only keys present in both stores; Smaller compares using whichever
	/// store holds fewer items.
	/// </summary>
	MF_ATTRIBUTES_MATCH_INTERSECTION = 3,
	MF_ATTRIBUTES_MATCH_SMALLER = 4
}
}
namespace Windows.Win32.Media.MediaFoundation
{

/// <summary>
/// Sink writer binding, with the same vtable-order rule. Calls must follow a fixed order:
/// AddStream, then SetInputMediaType for that stream, then BeginWriting, then WriteSample or
/// SendStreamTick, and Finalize last.
/// </summary>
[global::System.Runtime.InteropServices.ComImport]
[global::System.Runtime.InteropServices.Guid("3137F1CD-FE5E-4805-A5D8-FB477448CB3D")]
[global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
[global::System.Runtime.Versioning.SupportedOSPlatform("windows6.1")]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal interface IMFSinkWriter
{
	/// <summary>
	/// The returned index identifies the stream in every later call; the first stream added gets 0.
	/// </summary>
	void AddStream(global::Windows.Win32.Media.MediaFoundation.IMFMediaType pTargetMediaType, out uint pdwStreamIndex);

	/// <summary>
	/// pEncodingParameters is optional and may be null.
	/// </summary>
	void SetInputMediaType(uint dwStreamIndex, global::Windows.Win32.Media.MediaFoundation.IMFMediaType pInputMediaType, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Media.MediaFoundation.IMFAttributes pEncodingParameters);

	void BeginWriting();

	void WriteSample(uint dwStreamIndex, global::Windows.Win32.Media.MediaFoundation.IMFSample pSample);

	/// <summary>
	/// Marks a gap at llTimestamp, in 100-nanosecond units, so the stream can advance without a
	/// sample.
	/// </summary>
	void SendStreamTick(uint dwStreamIndex, long llTimestamp);

	/// <summary>
	/// pvContext is opaque and comes back with the marker notification, so whatever it points to
	/// must stay alive until then.
	/// </summary>
	unsafe void PlaceMarker(uint dwStreamIndex, void* pvContext);

	void NotifyEndOfSegment(uint dwStreamIndex);

	void Flush(uint dwStreamIndex);

	/// <summary>
	/// Completes the output; no samples are accepted after this call.
	/// </summary>
	void Finalize();

	unsafe void GetServiceForStream(uint dwStreamIndex, global::System.Guid* guidService, global::System.Guid* riid, out void* ppvObject);

	/// <summary>
	/// pStats must point at a struct whose cb is already set, as described at that field.
	/// </summary>
	unsafe void GetStatistics(uint dwStreamIndex, global::Windows.Win32.Media.MediaFoundation.MF_SINK_WRITER_STATISTICS* pStats);
}
}
namespace Windows.Win32.System.Com
{

/// <summary>
/// Sized byte buffer in which cbSize counts bytes, not elements, at pBlobData.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct BLOB
{
	internal uint cbSize;

	internal unsafe byte* pBlobData;
}
}
namespace Windows.Win32.System.Com
{

/// <summary>
/// The DESCKIND returned by the same bind call picks the member: FUNCDESC reads lpfuncdesc, VARDESC
/// reads lpvardesc, and TYPECOMP reads lptcomp. All three share one pointer slot, so reading the
/// wrong one reinterprets the address.
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Explicit)]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct BINDPTR_unmanaged
{
	[global::System.Runtime.InteropServices.FieldOffset(0)]
	internal unsafe global::Windows.Win32.System.Com.FUNCDESC_unmanaged* lpfuncdesc;

	[global::System.Runtime.InteropServices.FieldOffset(0)]
	internal unsafe global::Windows.Win32.System.Com.VARDESC_unmanaged* lpvardesc;

	[global::System.Runtime.InteropServices.FieldOffset(0)]
	internal unsafe global::Windows.Win32.System.Com.ITypeComp_unmanaged* lptcomp;
}
}
namespace Windows.Win32.System.Com
{

/// <summary>
/// Currency as a 64-bit integer scaled by 10,000, with Lo and Hi overlaying int64 in little-endian
/// order. For example, 1.5 is stored as 15,000, giving Lo 15,000 and Hi 0. Minus one unit is stored
/// as −10,000, giving Hi −1 and Lo 4,294,957,296.
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Explicit)]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CY
{
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
	internal struct _Anonymous_e__Struct
	{
		internal uint Lo;

		internal int Hi;
	}

	[global::System.Runtime.InteropServices.FieldOffset(0)]
	internal global::Windows.Win32.System.Com.CY._Anonymous_e__Struct Anonymous;

	[global::System.Runtime.InteropServices.FieldOffset(0)]
	internal long int64;
}
}
namespace Windows.Win32.System.Com
{

/// <summary>
/// Values 0 through 5 in declaration order; NONE means the name was not bound, and the middle three
/// select the BINDPTR member to read.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal enum DESCKIND
{
	DESCKIND_NONE,
	DESCKIND_FUNCDESC,
	DESCKIND_VARDESC,
	DESCKIND_TYPECOMP,
	DESCKIND_IMPLICITAPPOBJ,
	DESCKIND_MAX
}
}
namespace Windows.Win32.System.Com
{

/// <summary>
/// Bit flags that combine with OR; a call that may be either a method or a property get passes 1 |
/// 2 = 3.
/// </summary>
[global::System.Flags]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal enum DISPATCH_FLAGS : ushort
{
	DISPATCH_METHOD = 1,
	DISPATCH_PROPERTYGET = 2,
	DISPATCH_PROPERTYPUT = 4,
	DISPATCH_PROPERTYPUTREF = 8
}
}
namespace Windows.Win32.System.Com
{

/// <summary>
/// Arguments run right to left in rgvarg, so for a call f(a, b), rgvarg[0] is b and rgvarg[1] is a.
/// Named arguments come first, and their DISPIDs fill rgdispidNamedArgs, which holds cNamedArgs
/// entries, never more than cArgs.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct DISPPARAMS_unmanaged
{
	internal unsafe global::Windows.Win32.System.Variant.VARIANT_unmanaged* rgvarg;

	internal unsafe int* rgdispidNamedArgs;

	internal uint cArgs;

	internal uint cNamedArgs;
}
}
namespace Windows.Win32.System.Com
{

/// <summary>
/// Type of one parameter or return value; tdesc gives the type, and the union holds either IDL
/// flags or parameter flags in the same bytes.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct ELEMDESC_unmanaged
{
	[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Explicit)]
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
	internal struct _Anonymous_e__Union_unmanaged
	{
		[global::System.Runtime.InteropServices.FieldOffset(0)]
		internal global::Windows.Win32.System.Com.IDLDESC idldesc;

		[global::System.Runtime.InteropServices.FieldOffset(0)]
		internal global::Windows.Win32.System.Ole.PARAMDESC_unmanaged paramdesc;
	}

	internal global::Windows.Win32.System.Com.TYPEDESC tdesc;

	internal global::Windows.Win32.System.Com.ELEMDESC_unmanaged._Anonymous_e__Union_unmanaged Anonymous;
}
}
namespace Windows.Win32.System.Com
{

/// <summary>
/// Error details in which either wCode or scode is nonzero to name the error. When
/// pfnDeferredFillIn is set, it must be called before the remaining fields are read. The BSTR
/// fields are freed by whoever receives the struct.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct EXCEPINFO_unmanaged
{
	internal ushort wCode;

	internal ushort wReserved;

	internal global::Windows.Win32.Foundation.BSTR bstrSource;

	internal global::Windows.Win32.Foundation.BSTR bstrDescription;

	internal global::Windows.Win32.Foundation.BSTR bstrHelpFile;

	internal uint dwHelpContext;

	internal unsafe void* pvReserved;

	/// <summary>
	/// Unmanaged stdcall function pointer that takes this struct's address and fills it, returning
	/// an HRESULT.
	/// </summary>
	internal unsafe delegate*unmanaged[Stdcall]<global::Windows.Win32.System.Com.EXCEPINFO_unmanaged*, global::Windows.Win32.Foundation.HRESULT> pfnDeferredFillIn;

	internal int scode;
}
}
namespace Windows.Win32.System.Com
{

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct FUNCDESC_unmanaged
{
	internal int memid;

	/// <summary>
	/// Points to cScodes error codes that the function may return.
	/// </summary>
	internal unsafe int* lprgscode;

	/// <summary>
	/// Array of cParams parameter descriptions; the last cParamsOpt of them are optional, and −1
	/// marks a trailing variable-argument SAFEARRAY.
	/// </summary>
	internal unsafe global::Windows.Win32.System.Com.ELEMDESC_unmanaged* lprgelemdescParam;

	internal global::Windows.Win32.System.Com.FUNCKIND funckind;

	internal global::Windows.Win32.System.Com.INVOKEKIND invkind;

	internal global::Windows.Win32.System.Com.CALLCONV callconv;

	internal short cParams;

	internal short cParamsOpt;

	/// <summary>
	/// Byte offset into the vtable for virtual functions; with 8-byte pointers, 24 means slot 3,
	/// the first slot after IUnknown.
	/// </summary>
	internal short oVft;

	internal short cScodes;

	/// <summary>
	/// Return type of the function, described the same way as a parameter.
	/// </summary>
	internal global::Windows.Win32.System.Com.ELEMDESC_unmanaged elemdescFunc;

	internal global::Windows.Win32.System.Com.FUNCFLAGS wFuncFlags;
}
}
namespace Windows.Win32.System.Com
{

/// <summary>
/// Function kinds numbered 0 to 4 in declaration order.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal enum FUNCKIND
{
	FUNC_VIRTUAL,
	FUNC_PUREVIRTUAL,
	FUNC_NONVIRTUAL,
	FUNC_STATIC,
	FUNC_DISPATCH
}
}
namespace Windows.Win32.System.Com
{

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct IDLDESC
{
	/// <summary>
	/// Pointer-sized field, so the struct's size differs between 32- and 64-bit processes.
	/// </summary>
	internal nuint dwReserved;

	internal global::Windows.Win32.System.Com.IDLFLAGS wIDLFlags;
}
}
namespace Windows.Win32.System.Com
{

/// <summary>
/// Bit flags; IN | OUT = 3 marks an in-out parameter.
/// </summary>
[global::System.Flags]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal enum IDLFLAGS : ushort
{
	IDLFLAG_NONE = 0,
	IDLFLAG_FIN = 1,
	IDLFLAG_FOUT = 2,
	IDLFLAG_FLCID = 4,
	IDLFLAG_FRETVAL = 8
}
}
namespace Windows.Win32.System.Com
{

/// <summary>
/// Bit flags describing an implemented interface; DEFAULT | SOURCE = 3 marks the default event
/// interface.
/// </summary>
[global::System.Flags]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal enum IMPLTYPEFLAGS
{
	IMPLTYPEFLAG_FDEFAULT = 1,
	IMPLTYPEFLAG_FSOURCE = 2,
	IMPLTYPEFLAG_FRESTRICTED = 4,
	IMPLTYPEFLAG_FDEFAULTVTABLE = 8
}
}
namespace Windows.Win32.System.Com
{

/// <summary>
/// Uses the same values 1, 2, 4 and 8 as DISPATCH_FLAGS, though it is not declared as a flags enum
/// here.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal enum INVOKEKIND
{
	INVOKE_FUNC = 1,
	INVOKE_PROPERTYGET = 2,
	INVOKE_PROPERTYPUT = 4,
	INVOKE_PROPERTYPUTREF = 8
}
}
namespace Windows.Win32.System.Com
{

/// <summary>
/// Stream region lock modes with single-bit values 1, 2 and 4.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal enum LOCKTYPE
{
	LOCK_WRITE = 1,
	LOCK_EXCLUSIVE = 2,
	LOCK_ONLYONCE = 4
}
}
namespace Windows.Win32.System.Com
{

/// <summary>
/// One SAFEARRAY dimension: valid indices run from lLbound to lLbound + cElements − 1, so a bound
/// of 1 with 10 elements gives 1 through 10, and 0 elements gives no valid index.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct SAFEARRAYBOUND
{
	internal uint cElements;

	internal int lLbound;
}
}
namespace Windows.Win32.System.Com
{

/// <summary>
/// Target platforms numbered 0 to 3 in declaration order.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal enum SYSKIND
{
	SYS_WIN16,
	SYS_WIN32,
	SYS_MAC,
	SYS_WIN64
}
}
namespace Windows.Win32.System.Com
{

/// <summary>
/// Identity of a type library: GUID, locale, platform and version number.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct TLIBATTR
{
	internal global::System.Guid guid;

	internal uint lcid;

	internal global::Windows.Win32.System.Com.SYSKIND syskind;

	internal ushort wMajorVerNum;

	internal ushort wMinorVerNum;

	internal ushort wLibFlags;
}
}
namespace Windows.Win32.System.Com
{

/// <summary>
/// cFuncs, cVars and cImplTypes bound the indices that other type-info calls accept, from 0 to the
/// count minus one. tdescAlias is meaningful only when typekind marks an alias.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct TYPEATTR
{
	internal global::System.Guid guid;

	internal uint lcid;

	internal uint dwReserved;

	internal int memidConstructor;

	internal int memidDestructor;

	internal global::Windows.Win32.Foundation.PWSTR lpstrSchema;

	internal uint cbSizeInstance;

	internal global::Windows.Win32.System.Com.TYPEKIND typekind;

	internal ushort cFuncs;

	internal ushort cVars;

	internal ushort cImplTypes;

	/// <summary>
	/// Size of the vtable in bytes, which is the slot count times the pointer size.
	/// </summary>
	internal ushort cbSizeVft;

	internal ushort cbAlignment;

	internal ushort wTypeFlags;

	internal ushort wMajorVerNum;

	internal ushort wMinorVerNum;

	internal global::Windows.Win32.System.Com.TYPEDESC tdescAlias;

	internal global::Windows.Win32.System.Com.IDLDESC idldescType;
}
}
namespace Windows.Win32.System.Com
{

/// <summary>
/// vt picks the union member: VT_PTR and VT_SAFEARRAY use lptdesc, VT_CARRAY uses lpadesc, and
/// VT_USERDEFINED uses hreftype; for other types the union is unused. A pointer to a pointer to an
/// int is therefore three TYPEDESCs chained through lptdesc.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct TYPEDESC
{
	[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Explicit)]
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
	internal struct _Anonymous_e__Union
	{
		[global::System.Runtime.InteropServices.FieldOffset(0)]
		internal unsafe global::Windows.Win32.System.Com.TYPEDESC* lptdesc;

		[global::System.Runtime.InteropServices.FieldOffset(0)]
		internal unsafe global::Windows.Win32.System.Ole.ARRAYDESC* lpadesc;

		[global::System.Runtime.InteropServices.FieldOffset(0)]
		internal uint hreftype;
	}

	internal global::Windows.Win32.System.Com.TYPEDESC._Anonymous_e__Union Anonymous;

	internal global::Windows.Win32.System.Variant.VARENUM vt;
}
}
namespace Windows.Win32.System.Com
{

/// <summary>
/// The union follows varkind: VAR_PERINSTANCE reads oInst as an offset in the instance, and
/// VAR_CONST reads lpvarValue as the constant's value.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct VARDESC_unmanaged
{
	[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Explicit)]
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
	internal struct _Anonymous_e__Union_unmanaged
	{
		[global::System.Runtime.InteropServices.FieldOffset(0)]
		internal uint oInst;

		[global::System.Runtime.InteropServices.FieldOffset(0)]
		internal unsafe global::Windows.Win32.System.Variant.VARIANT_unmanaged* lpvarValue;
	}

	internal int memid;

	internal global::Windows.Win32.Foundation.PWSTR lpstrSchema;

	internal global::Windows.Win32.System.Com.VARDESC_unmanaged._Anonymous_e__Union_unmanaged Anonymous;

	internal global::Windows.Win32.System.Com.ELEMDESC_unmanaged elemdescVar;

	internal global::Windows.Win32.System.Com.VARFLAGS wVarFlags;

	internal global::Windows.Win32.System.Com.VARKIND varkind;
}
}
namespace Windows.Win32.System.Com
{

/// <summary>
/// Variable kinds numbered 0 to 3 in declaration order; they select the VARDESC union member.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal enum VARKIND
{
	VAR_PERINSTANCE,
	VAR_STATIC,
	VAR_CONST,
	VAR_DISPATCH
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

/// <summary>
/// Counted bytes, where cbSize is the length in bytes of the data at pData.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct BSTRBLOB
{
	internal uint cbSize;

	internal unsafe byte* pData;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

/// <summary>
/// The counted arrays that follow share one shape: cElems counts elements, not bytes, at pElems.
/// For example, a CAL with cElems 3 spans 12 bytes.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CABOOL
{
	internal uint cElems;

	internal unsafe global::Windows.Win32.Foundation.VARIANT_BOOL* pElems;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

/// <summary>
/// Each element is a BSTR whose memory belongs to the array's owner.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CABSTR
{
	internal uint cElems;

	internal unsafe global::Windows.Win32.Foundation.BSTR* pElems;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CABSTRBLOB
{
	internal uint cElems;

	internal unsafe global::Windows.Win32.System.Com.StructuredStorage.BSTRBLOB* pElems;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

/// <summary>
/// pElems holds cElems single-byte characters.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CAC
{
	internal uint cElems;

	internal global::Windows.Win32.Foundation.PSTR pElems;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CACLIPDATA
{
	internal uint cElems;

	internal unsafe global::Windows.Win32.System.Com.StructuredStorage.CLIPDATA* pElems;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CACLSID
{
	internal uint cElems;

	internal unsafe global::System.Guid* pElems;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CACY
{
	internal uint cElems;

	internal unsafe global::Windows.Win32.System.Com.CY* pElems;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CADATE
{
	internal uint cElems;

	internal unsafe double* pElems;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CADBL
{
	internal uint cElems;

	internal unsafe double* pElems;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

/// <summary>
/// Elements use the .NET ComTypes FILETIME, which has the same two 32-bit halves as the native
/// struct.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CAFILETIME
{
	internal uint cElems;

	internal unsafe global::System.Runtime.InteropServices.ComTypes.FILETIME* pElems;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CAFLT
{
	internal uint cElems;

	internal unsafe float* pElems;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CAH
{
	internal uint cElems;

	internal unsafe long* pElems;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CAI
{
	internal uint cElems;

	internal unsafe short* pElems;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CAL
{
	internal uint cElems;

	internal unsafe int* pElems;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CALPSTR
{
	internal uint cElems;

	internal unsafe global::Windows.Win32.Foundation.PSTR* pElems;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CALPWSTR
{
	internal uint cElems;

	internal unsafe global::Windows.Win32.Foundation.PWSTR* pElems;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

/// <summary>
/// Each element is itself a PROPVARIANT and may own memory of its own, so clearing the array must
/// clear every element.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CAPROPVARIANT_unmanaged
{
	internal uint cElems;

	internal unsafe global::Windows.Win32.System.Com.StructuredStorage.PROPVARIANT_unmanaged* pElems;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CASCODE
{
	internal uint cElems;

	internal unsafe int* pElems;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CAUB
{
	internal uint cElems;

	internal unsafe byte* pElems;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CAUH
{
	internal uint cElems;

	internal unsafe ulong* pElems;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CAUI
{
	internal uint cElems;

	internal unsafe ushort* pElems;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CAUL
{
	internal uint cElems;

	internal unsafe uint* pElems;
}
}
namespace Windows.Win32.System.Com.StructuredStorage
{

/// <summary>
/// cbSize includes the four bytes of ulClipFmt, so the data length is cbSize − 4; for example, 12
/// means 8 bytes at pClipData.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal struct CLIPDATA
{
	internal uint cbSize;

	internal int ulClipFmt;

	internal unsafe byte* pClipData;
}
}
