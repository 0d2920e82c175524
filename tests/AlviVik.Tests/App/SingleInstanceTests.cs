/*
 * Checks that a second claim of the single-instance lock fails and signals the first instance's
 * listener instead.
 */
using AlviVik.App.Desktop;

namespace AlviVik.Tests.Recorder;

public class SingleInstanceTests
{
    [Fact]
    public void A_second_launch_finds_the_first_and_asks_it_to_open_its_notch()
    {
        using var first = SingleInstance.Claim(TimeSpan.Zero, _ => { });
        Assert.NotNull(first);
        using var opened = new ManualResetEventSlim();
        first.Listen(opened.Set);

        // Another thread, as a mutex is its owner thread's to take again.
        SingleInstance? second = first;
        // second starts out as first, so only a null returned by Claim makes the assertion below
        // pass.
        var launch = new Thread(() => second = SingleInstance.Claim(TimeSpan.Zero, _ => { }));
        launch.Start();
        launch.Join();
        Assert.Null(second);
        Assert.True(opened.Wait(TimeSpan.FromSeconds(5)));
    }
}
