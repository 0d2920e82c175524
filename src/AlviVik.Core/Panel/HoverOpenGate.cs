namespace AlviVik.Core.Panel;

/// <summary>
/// Arms the hover-open behind a pointer excursion, so a cursor that was already
/// sitting on the notch when something opened it cannot pop the panel the
/// instant it closes.
///
/// Only a crossing from outside the notch to inside it can open anything.
/// </summary>
/// <remarks>Value-type mutable state: declare it as a non-readonly field and pass
/// it by <c>ref</c>. Storing it copies it.</remarks>
public struct HoverOpenGate
{
    /// <summary>
    /// False by default, so a new gate opens nothing until it has seen at least one outside sample.
    /// </summary>
    private bool armed;

    /// <summary>
    /// Feed pointer-in-frame samples (tracking enter/exit, menu tick, etc). An outside sample arms;
    /// the next inside sample opens once and then disarms until the next outside sample.
    /// </summary>
    public bool Pointer(bool inside)
    {
        if (!inside)
        {
            armed = true;
            return false;
        }
        // A run of inside samples after an open keeps returning false. That is what stops repeated
        // opens without an excursion.
        if (!armed) return false;
        armed = false;
        return true;
    }

    /// <summary>
    /// The notch handed control back to the hover rule.
    ///
    /// A pointer still on the housing when the panel closes leaves the gate
    /// disarmed, so it has to leave and come back before the panel opens
    /// again. A pointer elsewhere leaves it armed.
    /// </summary>
    public void PanelClosed(bool pointerOnHousing) => armed = !pointerOnHousing;
}
