using System;
using System.CodeDom.Compiler;

namespace Windows.Win32.System.Com;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal partial struct TLIBATTR
{
    internal Guid guid;

    internal uint lcid;

    internal SYSKIND syskind;

    internal ushort wMajorVerNum;

    internal ushort wMinorVerNum;

    internal ushort wLibFlags;
}
