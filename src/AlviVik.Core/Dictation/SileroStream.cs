using System.Numerics;

namespace AlviVik.Core.Dictation;

/// <summary>
/// One channel of one <see cref="SileroModel"/>: the graph run 512 samples at a time. Scratch is
/// allocated once here and never again in <see cref="Process"/>.
/// </summary>
public sealed class SileroStream
{
    readonly SileroModel _m;
    /// <summary>
    /// State starts at zero and changes on every Process call, so calls on one stream must not
    /// overlap.
    /// </summary>
    readonly float[] _h = new float[SileroModel.Hidden];   // LSTM state carried between frames.
    readonly float[] _c = new float[SileroModel.Hidden];
    /// <summary>
    /// The four STFT windows at hop 128 and width 256 start at 0, 128, 256 and 384; the last one
    /// ends exactly at 640.
    /// </summary>
    readonly float[] _input = new float[SileroModel.ContextSize + SileroModel.FrameSize + SileroModel.ContextSize]; // Context, frame, then reflected padding.
    /// <summary>
    /// Bin-major layout (bin × 4 + frame) is the channel-major row that encoder layer 0 reads.
    /// </summary>
    readonly float[] _stft = new float[SileroModel.Bins * SileroModel.StftLength];
    /// <summary>
    /// Row lengths go 4 → 4 → 2 → 1 → 1, so each layer's channels × length must fit in 512.
    /// </summary>
    readonly float[] _a = new float[512], _b = new float[512]; // Ping-pong rows between encoder layers.
    readonly float[] _gates = new float[4 * SileroModel.Hidden]; // Gate pre-activations, reused every frame.

    internal SileroStream(SileroModel model) => _m = model;

    /// <summary>One probability in [0,1] for a 512-sample frame of 16 kHz audio.</summary>
    public float Process(ReadOnlySpan<float> frame)
    {
        if (frame.Length != SileroModel.FrameSize) throw new ArgumentException("a frame is 512 samples", nameof(frame));

        frame.CopyTo(_input.AsSpan(SileroModel.ContextSize)); // The previous frame's tail is the context.
        // Reflection about the last frame sample, which is not repeated: pad[0] takes index 574
        // (frame sample 510), and pad[63] takes index 511.
        for (var i = 0; i < SileroModel.ContextSize; i++)
            _input[SileroModel.ContextSize + SileroModel.FrameSize + i] = _input[SileroModel.ContextSize + SileroModel.FrameSize - 2 - i];

        var basis = _m.StftBasis;
        var bins = SileroModel.Bins;
        for (var frameIndex = 0; frameIndex < SileroModel.StftLength; frameIndex++)
        {
            var segment = _input.AsSpan(frameIndex * SileroModel.Hop, SileroModel.Kernel);
            for (var bin = 0; bin < bins; bin++)
            {
                float re = Dot(basis.AsSpan(bin * SileroModel.Kernel, SileroModel.Kernel), segment);
                float im = Dot(basis.AsSpan((bins + bin) * SileroModel.Kernel, SileroModel.Kernel), segment);
                _stft[bin * SileroModel.StftLength + frameIndex] = MathF.Sqrt(re * re + im * im);
            }
        }

        // This must follow the STFT, which still reads the old context at 0..63.
        _input.AsSpan(SileroModel.FrameSize, SileroModel.ContextSize).CopyTo(_input); // The frame's last 64 samples become the next context.

        var row = _stft.AsSpan();
        var rowLength = SileroModel.StftLength;
        for (var layer = 0; layer < _m.ConvOut.Length; layer++)
        {
            var stride = SileroModel.LayerStrides[layer];
            int inChannels = _m.ConvIn[layer], outChannels = _m.ConvOut[layer];
            var outLength = (rowLength + 2 - 3) / stride + 1; // Same-padded: (L + 2·1 − 3)/stride + 1.
            // Layer 0 reads _stft, and after that layers alternate, so no layer reads and writes
            // the same buffer.
            var output = layer % 2 == 0 ? _a : _b;
            var weight = _m.ConvWeight[layer];
            for (var outChannel = 0; outChannel < outChannels; outChannel++)
                for (var position = 0; position < outLength; position++)
                {
                    var sum = _m.ConvBias[layer][outChannel];
                    for (var inChannel = 0; inChannel < inChannels; inChannel++)
                    {
                        var w = (outChannel * inChannels + inChannel) * 3;
                        var x = inChannel * rowLength;
                        for (var k = 0; k < 3; k++)
                        {
                            // Taps outside the row are skipped, which is the same as zero padding.
                            var source = position * stride + k - 1; // Same padding 1.
                            if (source >= 0 && source < rowLength) sum += weight[w + k] * row[x + source];
                        }
                    }
                    output[outChannel * outLength + position] = sum > 0f ? sum : 0f; // ReLU.
                }
            row = output;
            rowLength = outLength;
        }

        // LSTM cell, gate order i, f, g, o; both biases are added before the two products.
        var input = row[..SileroModel.Hidden];
        var gates = _gates;
        var weightIh = _m.WeightIh;
        var weightHh = _m.WeightHh;
        // All gates are computed before any unit of _h is updated, because every gate reads the
        // previous frame's _h.
        for (var gate = 0; gate < 4 * SileroModel.Hidden; gate++)
            gates[gate] = _m.BiasIh[gate] + _m.BiasHh[gate]
                + Dot(weightIh.AsSpan(gate * SileroModel.Hidden, SileroModel.Hidden), input)
                + Dot(weightHh.AsSpan(gate * SileroModel.Hidden, SileroModel.Hidden), _h);

        // The cell update and the final layer share one pass over the hidden units.
        var logit = _m.FinalBias;
        for (var u = 0; u < SileroModel.Hidden; u++)
        {
            var i = Sigmoid(gates[u]);
            var f = Sigmoid(gates[SileroModel.Hidden + u]);
            var g = MathF.Tanh(gates[2 * SileroModel.Hidden + u]);
            var o = Sigmoid(gates[3 * SileroModel.Hidden + u]);
            _c[u] = f * _c[u] + i * g;
            _h[u] = o * MathF.Tanh(_c[u]);
            if (_h[u] > 0) // ReLU before the final layer.
                logit += _m.FinalWeight[u] * _h[u];
        }

        return Sigmoid(logit);
    }

    /// <summary>
    /// For large negative v, Exp overflows to infinity and the result is 0, not NaN.
    /// </summary>
    static float Sigmoid(float v) => 1f / (1f + MathF.Exp(-v));

    /// <summary>
    /// b must be at least as long as a.
    /// </summary>
    static float Dot(ReadOnlySpan<float> a, ReadOnlySpan<float> b)
    {
        var sum = 0f;
        var i = 0;
        if (Vector.IsHardwareAccelerated && a.Length >= Vector<float>.Count)
        {
            var acc = Vector<float>.Zero;
            for (; i <= a.Length - Vector<float>.Count; i += Vector<float>.Count)
                acc += new Vector<float>(a[i..]) * new Vector<float>(b[i..]);
            // The vector path sums in a different order than the scalar loop, so the last bits can
            // differ between machines.
            sum = Vector.Sum(acc);
        }
        for (; i < a.Length; i++) sum += a[i] * b[i];
        return sum;
    }
}
