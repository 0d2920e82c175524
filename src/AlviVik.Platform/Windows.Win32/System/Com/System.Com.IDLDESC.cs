using System.CodeDom.Compiler;

namespace Windows.Win32.System.Com;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal partial struct IDLDESC
{
    internal nuint dwReserved;

    internal IDLFLAGS wIDLFlags;
}
