using System.CodeDom.Compiler;
using System.Runtime.InteropServices;

namespace Windows.Win32.System.Com;

[StructLayout(LayoutKind.Explicit)]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal partial struct CY
{
    [FieldOffset(0)]
    internal _Anonymous_e__Struct Anonymous;

    [FieldOffset(0)]
    internal long int64;

    [StructLayout(LayoutKind.Sequential)]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal partial struct _Anonymous_e__Struct
    {
        internal uint Lo;

        internal int Hi;
    }
}
