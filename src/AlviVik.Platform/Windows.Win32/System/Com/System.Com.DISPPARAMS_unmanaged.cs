using System.CodeDom.Compiler;
using Windows.Win32.System.Variant;

namespace Windows.Win32.System.Com;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal unsafe partial struct DISPPARAMS_unmanaged
{
    internal VARIANT_unmanaged* rgvarg;

    internal int* rgdispidNamedArgs;

    internal uint cArgs;

    internal uint cNamedArgs;
}
