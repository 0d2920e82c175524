using AlviVik.Core.Transcript;

namespace AlviVik.Audio;

public static class OutputRoute
{

    /// <summary>The container Windows reports for built-in endpoints. It does not tie a
    /// render endpoint to a capture endpoint as one physical device.</summary>
    public const string MachineContainerId = "{00000000-0000-0000-FFFF-FFFFFFFFFFFF}";

    // Endpoint form factors (PKEY_AudioEndpoint_FormFactor) that are treated as
    // output at the ear.
    private const int Headphones = 3;
    private const int Handset = 4;
    private const int Headset = 5;

    /// <summary>Classifies the output route from what <see cref="EndpointFacts"/> carries from
    /// <c>PKEY_Device_ContainerId</c>/<c>PKEY_AudioEndpoint_FormFactor</c>/
    /// <c>PKEY_Device_EnumeratorName</c>.</summary>
    public static AudioOutputRoute Classify(EndpointFacts facts)
    {
        // A null facts throws ArgumentNullException.
        ArgumentNullException.ThrowIfNull(facts);
        // Render and capture in one container: one physical unit with both speaker and
        // microphone, such as a USB or Bluetooth headset.
        if (!string.IsNullOrEmpty(facts.RenderContainerId)
            && string.Equals(Normalise(facts.RenderContainerId), Normalise(facts.CaptureContainerId),
                StringComparison.OrdinalIgnoreCase)
            // every built-in endpoint shares the machine container, so that match proves nothing
            && !string.Equals(Normalise(facts.RenderContainerId), Normalise(MachineContainerId),
                StringComparison.OrdinalIgnoreCase))
            return AudioOutputRoute.IntoHeadphones;
        // Reached only when the container rule did not match. For example, form factor 5 gives
        // headphones whatever the IDs say.
        if (facts.FormFactor is Headphones or Handset or Headset)
            return AudioOutputRoute.IntoHeadphones;
        // Bluetooth can report an open-air form factor, but is treated as a headset
        if (string.Equals(facts.EnumeratorName, "BTHENUM", StringComparison.OrdinalIgnoreCase)
            || string.Equals(facts.EnumeratorName, "BTHHFENUM", StringComparison.OrdinalIgnoreCase))
            return AudioOutputRoute.IntoHeadphones;
        // Anything else, including an unknown form factor or an empty enumerator name, is taken as
        // open-air output.
        return AudioOutputRoute.IntoTheRoom;
    }

    /// <summary>
    /// Trims whitespace and braces, so "{AbC}" and " abc " compare equal under the ignore-case
    /// check. A null ID stays null and never equals a non-empty render ID.
    /// </summary>
    private static string Normalise(string id) => id?.Trim().Trim('{', '}')!;
}
