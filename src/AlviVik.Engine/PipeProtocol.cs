namespace AlviVik.Engine;

using System.Buffers.Binary;
using System.Text.Json;

/// <summary>The lengths of the engine's end of a pipe, in bytes.</summary>
public static class PipeProtocol
{
    /// <summary>The most a frame may carry.</summary>
    public const int MaxFrameLength = 1 << 24;

    /// <summary>4 bytes of length and 1 of type.</summary>
    private const int HeaderSize = 5;

    /// <summary>Write one frame.</summary>
    /// <param name="payload">A message from this file, or a Push's payload as bytes.</param>
    /// <exception cref="ArgumentException">The payload is not the one <c>type</c> calls for.</exception>
    public static async ValueTask WriteAsync(Stream stream, FrameType type, object payload,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(stream);
        ArgumentNullException.ThrowIfNull(payload);

        // Push bodies pass through as raw bytes. Every other type must be its own message class,
        // serialized as JSON.
        var body = type switch
        {
            FrameType.Push => payload switch
            {
                byte[] raw => raw,
                ReadOnlyMemory<byte> raw => raw,
                _ => throw new ArgumentException("A Push payload is the byte[] from EncodePush.", nameof(payload)),
            },
            FrameType.Load => JsonSerializer.SerializeToUtf8Bytes(Expect<LoadMsg>(payload), PipeJsonContext.Default.LoadMsg),
            FrameType.Ready => JsonSerializer.SerializeToUtf8Bytes(Expect<ReadyMsg>(payload), PipeJsonContext.Default.ReadyMsg),
            FrameType.Open => JsonSerializer.SerializeToUtf8Bytes(Expect<OpenMsg>(payload), PipeJsonContext.Default.OpenMsg),
            FrameType.Close => JsonSerializer.SerializeToUtf8Bytes(Expect<CloseMsg>(payload), PipeJsonContext.Default.CloseMsg),
            FrameType.Update => JsonSerializer.SerializeToUtf8Bytes(Expect<UpdateMsg>(payload), PipeJsonContext.Default.UpdateMsg),
            FrameType.Finish => JsonSerializer.SerializeToUtf8Bytes(Expect<FinishMsg>(payload), PipeJsonContext.Default.FinishMsg),
            FrameType.Final => JsonSerializer.SerializeToUtf8Bytes(Expect<FinalMsg>(payload), PipeJsonContext.Default.FinalMsg),
            FrameType.Fault => JsonSerializer.SerializeToUtf8Bytes(Expect<FaultMsg>(payload), PipeJsonContext.Default.FaultMsg),
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, "Unknown frame type."),
        };

        // The length field also counts the type byte, so a body can be at most MaxFrameLength - 1
        // bytes. A body of 16,777,215 bytes gives a length of 16,777,216, which ReadAsync still
        // accepts.
        if (body.Length >= MaxFrameLength)
        {
            throw new ArgumentException("The payload does not fit in a frame.", nameof(payload));
        }

        // Header and body share one array so the frame goes out in a single write.
        var frame = new byte[HeaderSize + body.Length];
        BinaryPrimitives.WriteUInt32LittleEndian(frame, (uint)(body.Length + 1));
        frame[4] = (byte)type;
        body.Span.CopyTo(frame.AsSpan(HeaderSize));
        await stream.WriteAsync(frame, cancellationToken).ConfigureAwait(false);
        // Each frame is flushed so the peer gets it without waiting on buffering.
        await stream.FlushAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Read one frame, or throw when the stream has ended.</summary>
    public static async ValueTask<(FrameType Type, ReadOnlyMemory<byte> Payload)> ReadAsync(Stream stream,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(stream);

        var header = new byte[4];
        await stream.ReadExactlyAsync(header, cancellationToken).ConfigureAwait(false);
        var length = BinaryPrimitives.ReadUInt32LittleEndian(header);
        // The length includes the type byte, so zero is never valid. The limit is checked before
        // allocating, so a bad header cannot force a large buffer.
        if (length == 0)
        {
            throw new InvalidDataException("A frame has at least a type byte.");
        }

        if (length > MaxFrameLength)
        {
            throw new InvalidDataException($"A frame of {length} bytes is over the {MaxFrameLength}-byte limit.");
        }

        var body = new byte[length];
        await stream.ReadExactlyAsync(body, cancellationToken).ConfigureAwait(false);
        // The payload is a view over the same array, starting after the type byte. The type byte
        // is cast as is, so callers can see values outside FrameType.
        return ((FrameType)body[0], body.AsMemory(1));
    }

    /// <summary>The message in a control frame's payload.</summary>
    public static T Deserialize<T>(ReadOnlyMemory<byte> payload) where T : class
    {
        // GetTypeInfo gives null for types the context does not know. A JSON null body also throws
        // instead of returning null.
        var info = (System.Text.Json.Serialization.Metadata.JsonTypeInfo<T>?)PipeJsonContext.Default.GetTypeInfo(typeof(T))
            ?? throw new ArgumentException(typeof(T).Name + " is not a pipe message.");
        return JsonSerializer.Deserialize(payload.Span, info)
            ?? throw new InvalidDataException("The payload is null.");
    }

    /// <summary>A Push's payload: its channel, then the samples.</summary>
    public static byte[] EncodePush(byte channel, ReadOnlySpan<float> samples)
    {
        // The payload is one channel byte, then four bytes per sample, so 160 samples make 641
        // bytes.
        var payload = new byte[1 + (samples.Length * 4)];
        payload[0] = channel;
        // Samples go out little-endian on any host. On a little-endian host the raw bytes already
        // match.
        if (BitConverter.IsLittleEndian)
        {
            System.Runtime.InteropServices.MemoryMarshal.AsBytes(samples).CopyTo(payload.AsSpan(1));
        }
        else
        {
            for (var i = 0; i < samples.Length; i++)
            {
                BinaryPrimitives.WriteSingleLittleEndian(payload.AsSpan(1 + (i * 4)), samples[i]);
            }
        }

        return payload;
    }

    /// <summary>The channel byte a channel name is sent as, and the engine files it under.</summary>
    /// <exception cref="ArgumentException">That is not a known channel.</exception>
    public static byte ChannelByte(string channel) => channel switch
    {
        "mic" => 0,
        "sys" => 1,
        "dict" => 2,
        _ => throw new ArgumentException($"Unknown channel \"{channel}\".", nameof(channel)),
    };

    /// <summary>The channel name a byte is filed under, or null for a channel this build does not have.</summary>
    public static string? ChannelName(byte channel) => channel switch
    {
        0 => "mic",
        1 => "sys",
        2 => "dict",
        _ => null,
    };

    /// <summary>A Push's payload back into its channel byte and samples.</summary>
    public static (byte Channel, float[] Samples) DecodePush(ReadOnlyMemory<byte> payload)
    {
        // An empty payload or a partial trailing sample is rejected. A lone channel byte decodes
        // to zero samples.
        if (payload.Length < 1 || (payload.Length - 1) % 4 != 0)
        {
            throw new InvalidDataException("A Push payload is a channel byte and whole float32 samples.");
        }

        var span = payload.Span;
        var samples = new float[(span.Length - 1) / 4];
        if (BitConverter.IsLittleEndian)
        {
            span[1..].CopyTo(System.Runtime.InteropServices.MemoryMarshal.AsBytes(samples.AsSpan()));
        }
        else
        {
            for (var i = 0; i < samples.Length; i++)
            {
                samples[i] = BinaryPrimitives.ReadSingleLittleEndian(span[(1 + (i * 4))..]);
            }
        }

        // The channel byte is returned raw. ChannelName maps it and gives null for unknown bytes.
        return (span[0], samples);
    }

    private static T Expect<T>(object payload)
    {
        // A wrong payload type fails with ArgumentException before any bytes are written.
        return payload is T typed
            ? typed
            : throw new ArgumentException($"Expected a {typeof(T).Name}, got {payload.GetType().Name}.", nameof(payload));
    }
}
