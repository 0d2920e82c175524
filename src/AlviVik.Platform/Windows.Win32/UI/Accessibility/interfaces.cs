using System.CodeDom.Compiler;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;
using Windows.Win32.System.Com;

namespace Windows.Win32.UI.Accessibility;

[SupportedOSPlatform("windows6.1")]
[ComImport]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
[Guid("32EBA289-3583-42C9-9C59-3B6D9A1E9B6A")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IUIAutomationTextPattern
{
    IUIAutomationTextRange RangeFromPoint(Point pt);

    IUIAutomationTextRange RangeFromChild(IUIAutomationElement child);

    IUIAutomationTextRangeArray GetSelection();

    IUIAutomationTextRangeArray GetVisibleRanges();

    IUIAutomationTextRange DocumentRange
    {
        get;
    }

    SupportedTextSelection SupportedTextSelection
    {
        get;
    }
}

[SupportedOSPlatform("windows6.1")]
[ComImport]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
[Guid("A543CC6A-F4AE-494B-8239-C814481187A8")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IUIAutomationTextRange
{
    IUIAutomationTextRange Clone();

    BOOL Compare(IUIAutomationTextRange range);

    int CompareEndpoints(TextPatternRangeEndpoint srcEndPoint, IUIAutomationTextRange range, TextPatternRangeEndpoint targetEndPoint);

    void ExpandToEnclosingUnit(TextUnit textUnit);

    IUIAutomationTextRange FindAttribute(UIA_TEXTATTRIBUTE_ID attr, [MarshalAs(UnmanagedType.Struct)] object val, BOOL backward);

    IUIAutomationTextRange FindText(BSTR text, BOOL backward, BOOL ignoreCase);

    [return: MarshalAs(UnmanagedType.Struct)]
    object GetAttributeValue(UIA_TEXTATTRIBUTE_ID attr);

    unsafe SAFEARRAY* GetBoundingRectangles();

    IUIAutomationElement GetEnclosingElement();

    BSTR GetText(int maxLength);

    int Move(TextUnit unit, int count);

    int MoveEndpointByUnit(TextPatternRangeEndpoint endpoint, TextUnit unit, int count);

    void MoveEndpointByRange(TextPatternRangeEndpoint srcEndPoint, IUIAutomationTextRange range, TextPatternRangeEndpoint targetEndPoint);

    void Select();

    void AddToSelection();

    void RemoveFromSelection();

    void ScrollIntoView(BOOL alignToTop);

    IUIAutomationElementArray GetChildren();
}

[SupportedOSPlatform("windows6.1")]
[ComImport]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
[Guid("CE4AE76A-E717-4C98-81EA-47371D028EB6")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IUIAutomationTextRangeArray
{
    int Length
    {
        get;
    }

    IUIAutomationTextRange GetElement(int index);
}

[SupportedOSPlatform("windows6.1")]
[ComImport]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
[Guid("4042C624-389C-4AFC-A630-9DF854A541FC")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IUIAutomationTreeWalker
{
    IUIAutomationElement GetParentElement(IUIAutomationElement element);

    IUIAutomationElement GetFirstChildElement(IUIAutomationElement element);

    IUIAutomationElement GetLastChildElement(IUIAutomationElement element);

    IUIAutomationElement GetNextSiblingElement(IUIAutomationElement element);

    IUIAutomationElement GetPreviousSiblingElement(IUIAutomationElement element);

    IUIAutomationElement NormalizeElement(IUIAutomationElement element);

    IUIAutomationElement GetParentElementBuildCache(IUIAutomationElement element, IUIAutomationCacheRequest cacheRequest);

    IUIAutomationElement GetFirstChildElementBuildCache(IUIAutomationElement element, IUIAutomationCacheRequest cacheRequest);

    IUIAutomationElement GetLastChildElementBuildCache(IUIAutomationElement element, IUIAutomationCacheRequest cacheRequest);

    IUIAutomationElement GetNextSiblingElementBuildCache(IUIAutomationElement element, IUIAutomationCacheRequest cacheRequest);

    IUIAutomationElement GetPreviousSiblingElementBuildCache(IUIAutomationElement element, IUIAutomationCacheRequest cacheRequest);

    IUIAutomationElement NormalizeElementBuildCache(IUIAutomationElement element, IUIAutomationCacheRequest cacheRequest);

    IUIAutomationCondition Condition
    {
        get;
    }
}
