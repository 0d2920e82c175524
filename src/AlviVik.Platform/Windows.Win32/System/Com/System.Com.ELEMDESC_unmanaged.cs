using System.CodeDom.Compiler;
using System.Runtime.InteropServices;
using Windows.Win32.System.Ole;

namespace Windows.Win32.System.Com;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal partial struct ELEMDESC_unmanaged
{
    internal TYPEDESC tdesc;

    internal _Anonymous_e__Union_unmanaged Anonymous;

    [StructLayout(LayoutKind.Explicit)]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal unsafe partial struct _Anonymous_e__Union_unmanaged
    {
        [FieldOffset(0)]
        internal IDLDESC idldesc;

        [FieldOffset(0)]
        internal PARAMDESC_unmanaged paramdesc;
    }
}
