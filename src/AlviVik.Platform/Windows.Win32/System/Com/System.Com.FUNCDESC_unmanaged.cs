using System.CodeDom.Compiler;

namespace Windows.Win32.System.Com;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal unsafe partial struct FUNCDESC_unmanaged
{
    internal int memid;

    internal int* lprgscode;

    internal ELEMDESC_unmanaged* lprgelemdescParam;

    internal FUNCKIND funckind;

    internal INVOKEKIND invkind;

    internal CALLCONV callconv;

    internal short cParams;

    internal short cParamsOpt;

    internal short oVft;

    internal short cScodes;

    internal ELEMDESC_unmanaged elemdescFunc;

    internal FUNCFLAGS wFuncFlags;
}
