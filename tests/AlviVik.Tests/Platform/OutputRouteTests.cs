using AlviVik.Audio;
using AlviVik.Core.Transcript;

namespace AlviVik.Tests.Platform;

public class OutputRouteTests
{
    /// <summary>
    /// Container ids compare without regard to braces or letter case, as the first case shows.
    /// </summary>
    const string Usb = "{5C2B1A3E-0000-4000-8000-00AA00BB00CC}";
    const int Speakers = 1, Headphones = 3;

    [Theory]
    // a USB headset: render and capture share its own container, whatever the braces
    [InlineData(Usb, "5c2b1a3e-0000-4000-8000-00aa00bb00cc", Speakers, "USB", AudioOutputRoute.IntoHeadphones)]
    // built-in speaker and mic share only the machine container: that proves nothing
    [InlineData(OutputRoute.MachineContainerId, OutputRoute.MachineContainerId, Speakers, "HDAUDIO", AudioOutputRoute.IntoTheRoom)]
    [InlineData(OutputRoute.MachineContainerId, OutputRoute.MachineContainerId, Headphones, "HDAUDIO", AudioOutputRoute.IntoHeadphones)]
    // Bluetooth reporting speakers is still worn
    [InlineData(Usb, "", Speakers, "BTHENUM", AudioOutputRoute.IntoHeadphones)]
    [InlineData("", "", Speakers, "USB", AudioOutputRoute.IntoTheRoom)]
    public void Classify_tells_worn_output_from_the_room(string render, string capture, int formFactor, string enumerator,
        AudioOutputRoute expected)
    {
        // A shared container other than the machine's, a headphone form factor or a Bluetooth
        // enumerator makes the output worn; empty ids share nothing.
        Assert.Equal(expected, OutputRoute.Classify(new EndpointFacts(render, capture, formFactor, enumerator)));
    }
}
