using System.CodeDom.Compiler;
using System.Runtime.InteropServices;

namespace Windows.Win32.System.Com;

[StructLayout(LayoutKind.Explicit)]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal unsafe partial struct BINDPTR_unmanaged
{
    [FieldOffset(0)]
    internal FUNCDESC_unmanaged* lpfuncdesc;

    [FieldOffset(0)]
    internal VARDESC_unmanaged* lpvardesc;

    [FieldOffset(0)]
    internal ITypeComp_unmanaged* lptcomp;
}
