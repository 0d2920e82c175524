/*
 * Round-trips frames through a MemoryStream: audio pushes travel as raw samples, control messages
 * as JSON, and reading checks the header before trusting the length.
 */
using System.Buffers.Binary;
using AlviVik.Core.Transcript;
using AlviVik.Engine;

namespace AlviVik.Tests.Engine;

public class PipeProtocolTests
{
    [Fact]
    public async Task A_push_frame_is_its_length_type_channel_then_float32_samples_little_endian()
    {
        var stream = new MemoryStream();
        await PipeProtocol.WriteAsync(stream, FrameType.Push, PipeProtocol.EncodePush(PipeProtocol.ChannelByte("dict"), [0.5f, -1f]));

        // The expected bytes follow the layout the test name gives: a little-endian length, the
        // frame type, the channel byte, then each sample as a little-endian float32.
        Assert.Equal([10, 0, 0, 0, 5, 2, 0, 0, 0, 0x3F, 0, 0, 0x80, 0xBF], stream.ToArray());
        stream.Position = 0;
        var (type, payload) = await PipeProtocol.ReadAsync(stream);
        Assert.Equal(FrameType.Push, type);
        var (channel, samples) = PipeProtocol.DecodePush(payload);
        Assert.Equal("dict", PipeProtocol.ChannelName(channel));
        Assert.Equal([0.5f, -1f], samples);
    }

    [Fact]
    public async Task A_control_frame_carries_its_message_as_json()
    {
        var stream = new MemoryStream();
        await PipeProtocol.WriteAsync(stream, FrameType.Final,
            new FinalMsg("sys", [new Segment("hello", 0.5, 0.9)], [new SpeakerTurn("sys:0", 0.4, 1.0)]));
        stream.Position = 0;

        var (type, payload) = await PipeProtocol.ReadAsync(stream);
        var final = PipeProtocol.Deserialize<FinalMsg>(payload);

        Assert.Equal(FrameType.Final, type);
        Assert.Equal(("sys", new Segment("hello", 0.5, 0.9), new SpeakerTurn("sys:0", 0.4, 1.0)),
            (final.Channel, Assert.Single(final.Segments), Assert.Single(final.Turns)));
        // A message must match its frame type, so writing a FinalMsg as a Ready frame is refused.
        await Assert.ThrowsAsync<ArgumentException>(() => PipeProtocol.WriteAsync(stream, FrameType.Ready, final).AsTask());
    }

    [Theory]
    [InlineData(0u)]
    [InlineData(PipeProtocol.MaxFrameLength + 1u)]
    public async Task A_frame_without_a_type_or_over_the_limit_is_refused(uint length)
    {
        // Only the length field is set: a zero length leaves no room for the type byte, and one
        // past MaxFrameLength is rejected even though the stream holds nothing but the header.
        var header = new byte[8];
        BinaryPrimitives.WriteUInt32LittleEndian(header, length);

        await Assert.ThrowsAsync<InvalidDataException>(() => PipeProtocol.ReadAsync(new MemoryStream(header)).AsTask());
    }
}
