namespace AlviVik.Core.Panel;

public static class NotchChrome
{
    /// <summary>
    /// Only the tab-bearing housing forms grow.
    /// </summary>
    public static bool GrowsForTab(this CollapsedChrome chrome) => chrome is
        CollapsedChrome.HousingAndTab or CollapsedChrome.HousingAndSavingTab;

    /// <summary>
    /// Precedence is hidden, then stealth, then recording, then saving. A notch picks the housing
    /// forms, and its absence picks the capsules.
    /// </summary>
    public static CollapsedChrome Collapsed(
        bool notchVisible, bool hasNotch, bool recording, bool saving, bool stealth) =>
        !notchVisible ? CollapsedChrome.Hidden :
        stealth ? (hasNotch ? CollapsedChrome.Housing : CollapsedChrome.Capsule) :
        recording ? (hasNotch ? CollapsedChrome.HousingAndTab : CollapsedChrome.LiveCapsule) :
        saving ? (hasNotch ? CollapsedChrome.HousingAndSavingTab : CollapsedChrome.SavingCapsule) :
        (hasNotch ? CollapsedChrome.Housing : CollapsedChrome.Capsule);

    // The menu bar agrees with the notch rather than disagreeing with it.
    public static MenuBarMark MenuBar(bool recording, bool saving, bool stealth) =>
        stealth ? MenuBarMark.Idle :
        recording ? MenuBarMark.Recording :
        saving ? MenuBarMark.Saving :
        MenuBarMark.Idle;

    /// <summary>
    /// Stealth keeps the panel shut even while recording starts.
    /// </summary>
    public static bool OpensPanelOnRecordStart(bool notchVisible, bool stealth) =>
        notchVisible && !stealth;

    // The preference binds while the notch carries the interface and steps
    // aside while the notch is hidden.
    public static bool MenuBarVisible(bool preference, bool notchVisible) =>
        !notchVisible || preference;
}
