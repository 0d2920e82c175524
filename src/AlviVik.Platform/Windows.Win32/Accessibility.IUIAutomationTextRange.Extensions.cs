using System;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;

namespace Windows.Win32;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal static class UI_Accessibility_IUIAutomationTextRange_Extensions
{
    internal static Windows.Win32.UI.Accessibility.IUIAutomationTextRange FindText(this Windows.Win32.UI.Accessibility.IUIAutomationTextRange @this, SafeHandle text, Windows.Win32.Foundation.BOOL backward, Windows.Win32.Foundation.BOOL ignoreCase)
    {
        bool addRef = false;
        try
        {
            Windows.Win32.Foundation.BSTR __text_native;
            if (text is not null)
            {
                text.DangerousAddRef(ref addRef);
                __text_native = (Windows.Win32.Foundation.BSTR)text.DangerousGetHandle();
            }
            else
            {
                throw new ArgumentNullException(nameof(text));
            }

            return @this.FindText(__text_native, backward, ignoreCase);
        }
        finally
        {
            if (addRef)
            {
                text.DangerousRelease();
            }
        }
    }
}
