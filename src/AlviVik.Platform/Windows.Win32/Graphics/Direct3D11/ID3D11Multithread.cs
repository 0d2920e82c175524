/*
 * Declares a Direct3D 11 COM interface that derives from nothing but IUnknown, so its four methods
 * fill the vtable slots straight after the IUnknown ones, in the order written.
 */
namespace Windows.Win32.Graphics.Direct3D11;

[global::System.Runtime.InteropServices.ComImport]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
[global::System.Runtime.InteropServices.Guid("9B7E4E00-342C-4106-A19F-4F2704F689F0")]
[global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
internal interface ID3D11Multithread
{
    /// <summary>
    /// All four methods use PreserveSig, so no HRESULT is checked. The two BOOL methods return the
    /// native value as is, and Enter and Leave return nothing.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    void Enter();

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    void Leave();

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    global::Windows.Win32.Foundation.BOOL SetMultithreadProtected(global::Windows.Win32.Foundation.BOOL bMTProtect);

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    global::Windows.Win32.Foundation.BOOL GetMultithreadProtected();
}
