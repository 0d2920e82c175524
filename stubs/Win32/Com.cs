// Stand-in for the Windows interop that Microsoft.Windows.CsWin32 generates from the Win32
// metadata; the generator is not served here. Declares, in CsWin32's shape and namespaces, only
// what the project's interop files use: the COM, OLE and VARIANT types of Windows.Win32.System.

namespace Windows.Win32.System.Com
{
    /// <summary>The raw IUnknown: a pointer to a vtable.</summary>
    internal unsafe struct IUnknown
    {
        private void** lpVtbl;
    }

    internal unsafe struct ITypeComp_unmanaged
    {
        private void** lpVtbl;
    }

    internal struct SAFEARRAY
    {
    }

    internal enum CALLCONV
    {
    }

    internal enum FUNCFLAGS : ushort
    {
    }

    internal enum TYPEKIND
    {
    }

    internal enum VARFLAGS : ushort
    {
    }
}

namespace Windows.Win32.System.Ole
{
    internal struct ARRAYDESC
    {
    }

    internal struct PARAMDESC_unmanaged
    {
    }
}

namespace Windows.Win32.System.Variant
{
    internal enum VARENUM : ushort
    {
    }

    internal struct VARIANT_unmanaged
    {
    }
}

namespace Windows.Win32.System.Com.StructuredStorage
{
    internal struct PROPVARIANT
    {
    }

    internal struct PROPVARIANT_unmanaged
    {
    }
}
