/*
 * Parses a little-endian GGML voice-activity weight file into fixed arrays that SileroStream runs
 * over. Parse first reads a header (magic, model type, a three-part version, frame, context and
 * layer counts, per-layer encoder channels, then the LSTM and final sizes) and checks each value
 * against the constants here. It then reads tensor blocks into a name-keyed dictionary until the
 * bytes run out. Tensors are looked up by name and length-checked only after that, so block order
 * in the file does not matter and unknown tensors are ignored. Malformed input, including a
 * truncated file, raises SileroModelException.
 */
using System.Buffers.Binary;
using System.Text;

namespace AlviVik.Core.Dictation;

/// <summary>
/// Silero voice-activity weights read from a GGML file: the STFT basis, four encoder
/// convolutions, one LSTM cell and the final layer.
/// </summary>
public sealed class SileroModel
{
    public const int SampleRate = 16000;
    public const int FrameSize = 512;
    public const int ContextSize = 64;
    public const int Hidden = 128;

    const uint GgmlMagic = 0x67676d6c; // "ggml", little-endian as written below.
    const int StftBins = 129;
    const int StftKernel = 256;
    const int StftHop = 128;
    const int StftFrames = 4;

    /// <summary>
    /// The array length sets the layer count the file must declare. With 4 STFT frames and padding
    /// 1, the row lengths go 4 → 4 → 2 → 1 → 1, leaving the single row the LSTM reads.
    /// </summary>
    static readonly int[] Strides = [1, 2, 2, 1];

    /// <summary>
    /// Only Parse calls this, and the arrays are kept as passed, so a stream and the model share
    /// the same weight storage.
    /// </summary>
    internal SileroModel(string version, float[] stftBasis, float[][] convWeight, float[][] convBias,
        int[] convIn, int[] convOut, float[] weightIh, float[] weightHh, float[] biasIh, float[] biasHh,
        float[] finalWeight, float finalBias)
    {
        Version = version;
        StftBasis = stftBasis;
        ConvWeight = convWeight;
        ConvBias = convBias;
        ConvIn = convIn;
        ConvOut = convOut;
        WeightIh = weightIh;
        WeightHh = weightHh;
        BiasIh = biasIh;
        BiasHh = biasHh;
        FinalWeight = finalWeight;
        FinalBias = finalBias;
    }

    public string Version { get; }
    internal float[] StftBasis { get; }
    internal float[][] ConvWeight { get; }
    internal float[][] ConvBias { get; }
    internal int[] ConvIn { get; }
    internal int[] ConvOut { get; }
    internal float[] WeightIh { get; }
    internal float[] WeightHh { get; }
    internal float[] BiasIh { get; }
    internal float[] BiasHh { get; }
    internal float[] FinalWeight { get; }
    internal float FinalBias { get; }

    /// <summary>
    /// The whole file is read into memory before parsing.
    /// </summary>
    public static SileroModel Load(string path)
        => Parse(File.ReadAllBytes(path));

    public static SileroModel Parse(ReadOnlySpan<byte> bytes)
    {
        var reader = new Reader(bytes);
        Check(reader.Int() == GgmlMagic, "not a GGML file");
        var model = reader.String(reader.Int());
        Check(model == "silero-16k", $"model type \"{model}\", expected silero-16k");
        // Three consecutive integers become a dotted string, for example 5, 1, 0 gives "5.1.0".
        var version = $"{reader.Int()}.{reader.Int()}.{reader.Int()}";

        // Hyperparameters: frame size, context size and encoder layer count.
        int frameSize = reader.Int(), context = reader.Int(), layers = reader.Int();
        Check(frameSize == FrameSize && context == ContextSize && layers == Strides.Length,
            $"geometry {frameSize}/{context}/{layers}, expected 512/64/4");

        var convIn = new int[Strides.Length];
        var convOut = new int[Strides.Length];
        for (var layer = 0; layer < Strides.Length; layer++)
        {
            convIn[layer] = reader.Int();
            convOut[layer] = reader.Int();
            // The stream's convolution has exactly three taps, so a wider kernel could not run.
            Check(reader.Int() == 3, "encoder kernels are 3 wide");
        }
        // The first layer must take the 129 STFT bins, and the last must yield the 128 values the
        // LSTM consumes.
        Check(convIn[0] == StftBins && convOut[Strides.Length - 1] == Hidden, "encoder channels do not fit");

        var hidden = reader.Int();
        // The four values that follow must be 128, 128, 128 and 1, in that order.
        Check(hidden == Hidden && reader.Int() == Hidden && reader.Int() == Hidden && reader.Int() == 1,
            "LSTM or final layer is not 128 → 1");

        // Tensors follow by block: n_dims, name_len, ftype, ne[], name, data. Each keeps its own
        // ftype; f32 and f16 are both supported and nothing else is.
        var tensors = new Dictionary<string, (int[] Shape, float[] Data)>(StringComparer.Ordinal);
        float[] Tensor(string name, int count)
        {
            if (!tensors.TryGetValue(name, out var found))
                throw new SileroModelException(name + " is missing");
            // Only the total count is compared, not the shape. For example, the STFT basis must
            // hold 129 × 2 × 256 = 66,048 values however its dimensions are split.
            if (found.Data.Length != count)
                throw new SileroModelException($"{name} has {found.Data.Length} values, expected {count}");
            return found.Data;
        }

        // A block cut short at the end throws in Take rather than being skipped.
        while (!reader.AtEnd)
        {
            var dims = reader.Int();
            var nameLength = reader.Int();
            var ftype = reader.Int();
            // A dims value of 0 is allowed and gives a count of 1 (a scalar). An ftype of 0 reads
            // as f32 and 1 as f16.
            Check(dims is >= 0 and <= 4 && nameLength is > 0 and <= StftKernel && ftype is 0 or 1,
                "a tensor header is broken");
            var shape = new int[dims];
            long count = 1;
            for (var i = 0; i < dims; i++)
            {
                shape[i] = reader.Int();
                Check(shape[i] > 0, "a tensor has an empty dimension");
                count *= shape[i];
            }
            // The cap of 4,194,304 values keeps the int cast below, and the byte count of up to
            // 16,777,216 in Floats, well inside int range.
            Check(count <= (long)4 * 1024 * 1024, "a tensor is too large"); // 16 MB of float.

            var name = reader.String(nameLength);
            // A later block with the same name replaces the earlier one.
            tensors[name] = (shape, reader.Floats((int)count, ftype == 1));
        }

        var conv = new float[Strides.Length][];
        var bias = new float[Strides.Length][];
        for (var layer = 0; layer < Strides.Length; layer++)
        {
            // For example, 129 inputs and 128 outputs would need 128 × 129 × 3 = 49,536 weights.
            conv[layer] = Tensor($"_model.encoder.{layer}.reparam_conv.weight", convOut[layer] * convIn[layer] * 3);
            bias[layer] = Tensor($"_model.encoder.{layer}.reparam_conv.bias", convOut[layer]);
        }

        return new(version,
            Tensor("_model.stft.forward_basis_buffer", StftBins * 2 * StftKernel),
            conv, bias, convIn, convOut,
            Tensor("_model.decoder.rnn.weight_ih", 4 * Hidden * Hidden),
            Tensor("_model.decoder.rnn.weight_hh", 4 * Hidden * Hidden),
            Tensor("_model.decoder.rnn.bias_ih", 4 * Hidden),
            Tensor("_model.decoder.rnn.bias_hh", 4 * Hidden),
            Tensor("_model.decoder.decoder.2.weight", Hidden),
            Tensor("_model.decoder.decoder.2.bias", 1)[0]);
    }

    /// <summary>
    /// Each stream keeps its own LSTM state and context but reads this model's arrays.
    /// </summary>
    public SileroStream Open() => new(this);

    // Graph geometry: STFT magnitudes of 129 bins by 4 frames at hop 128; the encoder strides take them to one row of 128.
    internal static int StftLength => StftFrames;
    internal static int Bins => StftBins;
    internal static int Kernel => StftKernel;
    internal static int Hop => StftHop;
    internal static ReadOnlySpan<int> LayerStrides => Strides;

    static void Check(bool ok, string reason)
    {
        if (!ok) throw new SileroModelException(reason);
    }

    /// <summary>
    /// A forward-only cursor over the span, where Take both bounds-checks and advances _at.
    /// </summary>
    ref struct Reader
    {
        readonly ReadOnlySpan<byte> _bytes;
        int _at;

        public Reader(ReadOnlySpan<byte> bytes) => _bytes = bytes;
        public readonly bool AtEnd => _at >= _bytes.Length;

        ReadOnlySpan<byte> Take(int n)
        {
            if (n < 0 || _at + n > _bytes.Length) throw new SileroModelException("the file ends early");
            var slice = _bytes.Slice(_at, n);
            _at += n;
            return slice;
        }

        public int Int() => BinaryPrimitives.ReadInt32LittleEndian(Take(4));
        public string String(int n)
        {
            // Names are limited to the same 256 bytes that the tensor header check allows.
            if (n < 0 || n > StftKernel) throw new SileroModelException("a name is too long");
            // Encoding.ASCII replaces any byte above 127 with '?', so such a name will not match
            // an expected key.
            return Encoding.ASCII.GetString(Take(n));
        }
        public float[] Floats(int count, bool half)
        {
            // Each value takes 2 bytes as f16 or 4 as f32, and the whole block is taken before
            // decoding.
            var raw = Take(count * (half ? 2 : 4));
            var data = new float[count];
            for (var i = 0; i < count; i++)
                data[i] = half
                    ? (float)BinaryPrimitives.ReadHalfLittleEndian(raw[(i * 2)..])
                    : BinaryPrimitives.ReadSingleLittleEndian(raw[(i * 4)..]);
            return data;
        }
    }
}
