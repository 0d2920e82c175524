/*
 * Enumerations for panel display state: styles of collapsed chrome, the gate model, the menu-bar
 * mark, and the phases from idle through recording and saving to saved or failed.
 */
namespace AlviVik.Core.Panel;

public enum CollapsedChrome
{
    Hidden,
    Housing,
    HousingAndTab,
    HousingAndSavingTab,
    Capsule,
    LiveCapsule,
    SavingCapsule
}

public enum GateModel
{
    Transcription,
    Labels
}

public enum MenuBarMark
{
    Idle,
    Recording,
    Saving
}

public enum Phase
{
    Idle,
    Requesting,
    Recording,
    Refining,
    Saving,
    Saved,
    Failed
}
