using System;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;

namespace Windows.Win32
{
    internal interface IComIID
    {
        internal static abstract ref readonly Guid Guid { get; }
    }
}

namespace Windows.Win32.Foundation
{
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
    internal struct LUID
    {
        internal uint LowPart;
        internal int HighPart;
    }
}
