using System.CodeDom.Compiler;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Windows.Win32.System.Variant;

namespace Windows.Win32.System.Com;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal unsafe partial struct VARDESC_unmanaged
{
    internal int memid;

    internal PWSTR lpstrSchema;

    internal _Anonymous_e__Union_unmanaged Anonymous;

    internal ELEMDESC_unmanaged elemdescVar;

    internal VARFLAGS wVarFlags;

    internal VARKIND varkind;

    [StructLayout(LayoutKind.Explicit)]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal partial struct _Anonymous_e__Union_unmanaged
    {
        [FieldOffset(0)]
        internal uint oInst;

        [FieldOffset(0)]
        internal VARIANT_unmanaged* lpvarValue;
    }
}
