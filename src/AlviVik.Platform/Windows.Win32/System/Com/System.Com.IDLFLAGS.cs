using System;
using System.CodeDom.Compiler;

namespace Windows.Win32.System.Com;

[Flags]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal enum IDLFLAGS : ushort
{
    IDLFLAG_NONE = 0,
    IDLFLAG_FIN = 0x1,
    IDLFLAG_FOUT = 0x2,
    IDLFLAG_FLCID = 0x4,
    IDLFLAG_FRETVAL = 0x8,
}
