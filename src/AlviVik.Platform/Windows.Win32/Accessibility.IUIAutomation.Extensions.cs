using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace Windows.Win32;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.367+6f33343024.RR")]
internal static class UI_Accessibility_IUIAutomation_Extensions
{
    [OverloadResolutionPriority(1)]
    internal static unsafe Windows.Win32.UI.Accessibility.IUIAutomationCondition CreateAndConditionFromNativeArray(this Windows.Win32.UI.Accessibility.IUIAutomation @this, Windows.Win32.UI.Accessibility.IUIAutomationCondition[] conditions)
    {
        return @this.CreateAndConditionFromNativeArray(conditions, conditions is null ? 0 : conditions.Length);
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe Windows.Win32.UI.Accessibility.IUIAutomationCondition CreateOrConditionFromNativeArray(this Windows.Win32.UI.Accessibility.IUIAutomation @this, Windows.Win32.UI.Accessibility.IUIAutomationCondition[] conditions)
    {
        return @this.CreateOrConditionFromNativeArray(conditions, conditions is null ? 0 : conditions.Length);
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe void AddPropertyChangedEventHandlerNativeArray(this Windows.Win32.UI.Accessibility.IUIAutomation @this, Windows.Win32.UI.Accessibility.IUIAutomationElement element, Windows.Win32.UI.Accessibility.TreeScope scope, Windows.Win32.UI.Accessibility.IUIAutomationCacheRequest cacheRequest, Windows.Win32.UI.Accessibility.IUIAutomationPropertyChangedEventHandler handler, ReadOnlySpan<Windows.Win32.UI.Accessibility.UIA_PROPERTY_ID> propertyArray)
    {
        fixed (Windows.Win32.UI.Accessibility.UIA_PROPERTY_ID* __propertyArray_native = &propertyArray.GetPinnableReference())
            @this.AddPropertyChangedEventHandlerNativeArray(element, scope, cacheRequest, handler, __propertyArray_native, propertyArray.Length);
    }

    [OverloadResolutionPriority(1)]
    internal static unsafe Windows.Win32.System.Com.SAFEARRAY* IntNativeArrayToSafeArray(this Windows.Win32.UI.Accessibility.IUIAutomation @this, int[] array)
    {
        return @this.IntNativeArrayToSafeArray(array, array is null ? 0 : array.Length);
    }

    internal static unsafe void PollForPotentialSupportedPatterns(this Windows.Win32.UI.Accessibility.IUIAutomation @this, Windows.Win32.UI.Accessibility.IUIAutomationElement pElement, out Windows.Win32.System.Com.SAFEARRAY* patternIds, out Windows.Win32.System.Com.SAFEARRAY* patternNames)
    {
        fixed (Windows.Win32.System.Com.SAFEARRAY** ____local_patternNames = &patternNames)
        fixed (Windows.Win32.System.Com.SAFEARRAY** ____local_patternIds = &patternIds)
            @this.PollForPotentialSupportedPatterns(pElement, ____local_patternIds, ____local_patternNames);
    }

    internal static unsafe void PollForPotentialSupportedProperties(this Windows.Win32.UI.Accessibility.IUIAutomation @this, Windows.Win32.UI.Accessibility.IUIAutomationElement pElement, out Windows.Win32.System.Com.SAFEARRAY* propertyIds, out Windows.Win32.System.Com.SAFEARRAY* propertyNames)
    {
        fixed (Windows.Win32.System.Com.SAFEARRAY** ____local_propertyNames = &propertyNames)
        fixed (Windows.Win32.System.Com.SAFEARRAY** ____local_propertyIds = &propertyIds)
            @this.PollForPotentialSupportedProperties(pElement, ____local_propertyIds, ____local_propertyNames);
    }
}
