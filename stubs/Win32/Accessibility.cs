// Stand-in for the Windows interop that Microsoft.Windows.CsWin32 generates from the Win32
// metadata; the generator is not served here. Declares, in CsWin32's shape and namespaces, only
// the UI Automation types, members and values the project's interop files use. COM interfaces
// list only the members those files call, so their vtables are not Windows' own; the code that
// reaches them runs on Windows only.

using global::System.Runtime.InteropServices;

namespace Windows.Win32.UI.Accessibility
{
    [ComImport]
    [Guid("30CBE57D-D9D0-452A-AB13-7AC5AC4825EE")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IUIAutomation
    {
        IUIAutomationCondition CreateAndConditionFromNativeArray([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] IUIAutomationCondition[] conditions, int conditionCount);

        IUIAutomationCondition CreateOrConditionFromNativeArray([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] IUIAutomationCondition[] conditions, int conditionCount);

        unsafe void AddPropertyChangedEventHandlerNativeArray(IUIAutomationElement element, TreeScope scope, IUIAutomationCacheRequest cacheRequest, IUIAutomationPropertyChangedEventHandler handler, UIA_PROPERTY_ID* propertyArray, int propertyCount);

        unsafe global::Windows.Win32.System.Com.SAFEARRAY* IntNativeArrayToSafeArray([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] int[] array, int arrayCount);

        unsafe void PollForPotentialSupportedPatterns(IUIAutomationElement pElement, global::Windows.Win32.System.Com.SAFEARRAY** patternIds, global::Windows.Win32.System.Com.SAFEARRAY** patternNames);

        unsafe void PollForPotentialSupportedProperties(IUIAutomationElement pElement, global::Windows.Win32.System.Com.SAFEARRAY** propertyIds, global::Windows.Win32.System.Com.SAFEARRAY** propertyNames);
    }

    [ComImport]
    [Guid("D22108AA-8AC5-49A5-837B-37BBB3D7591E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IUIAutomationElement
    {
    }

    [ComImport]
    [Guid("B32A92B5-BC25-4078-9C08-D7EE95C48E03")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IUIAutomationCacheRequest
    {
    }

    [ComImport]
    [Guid("352FFBA8-0973-437C-A61F-F64CAFD81DF9")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IUIAutomationCondition
    {
    }

    [ComImport]
    [Guid("14314595-B4BC-4055-95F2-58F2E42C9855")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IUIAutomationElementArray
    {
    }

    [ComImport]
    [Guid("40CD37D4-C756-4B0C-8C6F-BDDFEEB13B50")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IUIAutomationPropertyChangedEventHandler
    {
    }

    internal enum UIA_TEXTATTRIBUTE_ID
    {
    }
}
