using System.CodeDom.Compiler;
using System.Runtime.InteropServices;
using Windows.Win32.System.Ole;
using Windows.Win32.System.Variant;

namespace Windows.Win32.System.Com;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal partial struct TYPEDESC
{
    internal _Anonymous_e__Union Anonymous;

    internal VARENUM vt;

    [StructLayout(LayoutKind.Explicit)]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal unsafe partial struct _Anonymous_e__Union
    {
        [FieldOffset(0)]
        internal TYPEDESC* lptdesc;

        [FieldOffset(0)]
        internal ARRAYDESC* lpadesc;

        [FieldOffset(0)]
        internal uint hreftype;
    }
}
