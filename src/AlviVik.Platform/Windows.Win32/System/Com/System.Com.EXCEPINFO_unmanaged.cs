using System.CodeDom.Compiler;
using Windows.Win32.Foundation;

namespace Windows.Win32.System.Com;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal unsafe partial struct EXCEPINFO_unmanaged
{
    internal ushort wCode;

    internal ushort wReserved;

    internal BSTR bstrSource;

    internal BSTR bstrDescription;

    internal BSTR bstrHelpFile;

    internal uint dwHelpContext;

    internal void* pvReserved;

    internal delegate* unmanaged[Stdcall]<EXCEPINFO_unmanaged*, HRESULT> pfnDeferredFillIn;

    internal int scode;
}
