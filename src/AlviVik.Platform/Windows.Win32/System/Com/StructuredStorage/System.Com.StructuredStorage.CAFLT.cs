using System.CodeDom.Compiler;

namespace Windows.Win32.System.Com.StructuredStorage;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal unsafe partial struct CAFLT
{
    internal uint cElems;

    internal float* pElems;
}
