namespace AlviVik.Audio;

/// <summary>What the default render and capture endpoints report about themselves, read
/// from their property stores, so <see cref="OutputRoute"/> can tell a headset from
/// speakers without touching a device.</summary>
/// <param name="RenderContainerId">PKEY_Device_ContainerId of the render endpoint; empty when unknown.</param>
/// <param name="CaptureContainerId">PKEY_Device_ContainerId of the capture endpoint; empty when unknown.</param>
/// <param name="FormFactor">PKEY_AudioEndpoint_FormFactor of the render endpoint.</param>
/// <param name="EnumeratorName">PKEY_Device_EnumeratorName of the render endpoint, such as USB or BTHENUM.</param>
public sealed record EndpointFacts(
    string RenderContainerId,
    string CaptureContainerId,
    int FormFactor,
    string EnumeratorName);
