using System.CodeDom.Compiler;

namespace Windows.Win32.System.Com;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal partial struct SAFEARRAYBOUND
{
    internal uint cElements;

    internal int lLbound;
}
