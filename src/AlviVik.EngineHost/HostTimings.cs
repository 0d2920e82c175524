/*
 * Holds the spacings as a record with init-only defaults, so a caller can override single values
 * with an object initializer or a with expression and keep the rest.
 */
using System.Threading.Channels;
using AlviVik.Audio;
using AlviVik.Core.Dictation;
using AlviVik.Engine;

namespace AlviVik.EngineHost;

// The host loop's timer spacings.
sealed record HostTimings
{
    public TimeSpan Tick { get; init; } = TimeSpan.FromMilliseconds(50);
    public TimeSpan UpdateInterval { get; init; } = TimeSpan.FromMilliseconds(250);
    public TimeSpan Heartbeat { get; init; } = TimeSpan.FromSeconds(1);
    public TimeSpan PumpInterval { get; init; } = TimeSpan.FromMilliseconds(100);
    public TimeSpan StallAfter { get; init; } = TimeSpan.FromSeconds(1);
    public TimeSpan ExitJoin { get; init; } = TimeSpan.FromMilliseconds(500);
}
