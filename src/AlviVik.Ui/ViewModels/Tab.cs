namespace AlviVik.Ui.ViewModels
{
    /// <summary>The window's pages; Record is the default.</summary>
    public enum Tab
    {
        /// <summary>
        /// Record is 0, so a default Tab value opens the Record page.
        /// </summary>
        Record = 0,
        Library,
        Settings,
        Vocabulary,
    }
}
