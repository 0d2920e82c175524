/*
 * Checks which page the main window shows and when the notch expands or collapses, including
 * clicks that come from the tray.
 */
using Avalonia.Headless.XUnit;
using AlviVik.Ui.ViewModels;

namespace AlviVik.Tests.Ui;

public class MainViewModelTests
{
    [AvaloniaFact]
    public void A_tab_opened_from_the_tray_shows_its_page_and_expands_the_notch()
    {
        using var dir = new TempDir();
        var model = new MainViewModel(UiTestApp.Services(dir));
        Assert.Same(model.Record, model.Page);

        // ShowCommand switches the page without expanding the notch, unlike Open.
        model.ShowCommand.Execute("Vocabulary");
        Assert.Same(model.Vocabulary, model.Page);
        Assert.False(model.IsExpanded);

        model.Open(Tab.Settings);
        Assert.True(model.IsSettingsTab);
        Assert.Same(model.Settings, model.Page);
        Assert.True(model.IsExpanded);
    }

    [AvaloniaFact]
    public void The_tray_click_that_collapsed_the_notch_does_not_reopen_it_and_hiding_collapses()
    {
        using var dir = new TempDir();
        var model = new MainViewModel(UiTestApp.Services(dir));
        int changes = 0;
        model.NotchChanged += () => changes++;

        model.Expand();
        model.ToggleFromTray(DateTimeOffset.Now);
        Assert.True(model.IsCollapsed);
        // A tray click 100 ms after the collapse is ignored, while one 500 ms after it reopens the
        // notch.
        model.ToggleFromTray(model.CollapsedAt.AddMilliseconds(100));
        Assert.True(model.IsCollapsed);
        model.ToggleFromTray(model.CollapsedAt.AddMilliseconds(500));
        Assert.True(model.IsExpanded);

        model.SetNotchShown(false);
        Assert.False(model.NotchShown);
        Assert.True(model.IsCollapsed);
        // The expand, the collapse, the reopen and the collapse on hiding each raise NotchChanged
        // once.
        Assert.Equal(4, changes);
    }
}
