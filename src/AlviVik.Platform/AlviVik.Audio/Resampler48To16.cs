namespace AlviVik.Audio;

/// <summary>48 kHz → 16 kHz mono conversion. A Kaiser-windowed sinc low-pass designed
/// once — cutoff 7.2 kHz, β = 8, 144 taps. Stateful — carries the tail across calls, so
/// output concatenates to the same result as one-shot conversion.</summary>
public sealed class Resampler48To16
{
    public const int Factor = 3, Taps = 144;
    public const double CutoffHz = 7_200, SampleRateHz = 48_000;
    /// <summary>
    /// Lead + Behind + 1 = 144 = Taps: output p reads the 71 inputs before 3p, input 3p itself and
    /// the 72 after it.
    /// </summary>
    private const int Lead = 72, Behind = 71;
    private const double KaiserBeta = 8.0;

    /// <summary>
    /// Starts as 71 zeros, so output 0, whose window reaches 71 inputs before the first real one,
    /// has a full window.
    /// </summary>
    private float[] _buffer = new float[Behind];
    private int _count = Behind; // leading zeros are the input before the first sample
    private long _base = -Behind; // absolute index of _buffer[0]
    private long _next;      // next output index to emit
    private long _inputs;    // input samples seen, for Flush
    private bool _flushed;

    public Resampler48To16() { }

    private static readonly double[] Kernel = Design();

    /// <summary>A copy of the designed kernel, 144 taps at 48 kHz.</summary>
    public static double[] DesignKernel() => (double[])Kernel.Clone();

    /// <summary>Feeds input and returns every output sample whose whole window of input is
    /// now available; output p is centred on input 3p.</summary>
    public float[] Process(ReadOnlySpan<float> mono48k)
    {
        ThrowIfFlushed();
        // Empty input returns nothing and adds nothing to the count Flush relies on.
        if (mono48k.Length == 0) return [];
        Append(mono48k);
        _inputs += mono48k.Length;
        // _base + _count − 1 is the absolute index of the newest buffered input.
        return Emit(_base + _count - 1);
    }

    /// <summary>Pads the end with zeros and returns the remaining output, one sample per
    /// three input samples (rounded up). The resampler cannot be used afterwards.</summary>
    public float[] Flush()
    {
        ThrowIfFlushed();
        // Set before any work, so every later call throws, even when this one returns nothing.
        _flushed = true;
        if (_inputs == 0) return [];
        Append(new float[Lead]); // close the groups that reach past the input
        // Only outputs 0 … (n − 1) / 3 are produced. With n = 10 inputs that is outputs 0–3, four
        // samples, and output 3 needs inputs up to 9 + 72 = 81, the last padded one.
        return Emit(_inputs - 1 + Lead, lastOutput: (_inputs - 1) / Factor);
    }

    private void ThrowIfFlushed()
    {
        if (_flushed)
            throw new InvalidOperationException("The resampler was flushed; create a new one.");
    }

    private void Append(ReadOnlySpan<float> samples)
    {
        // Growing by at least double keeps the copying amortised over many small appends.
        if (_count + samples.Length > _buffer.Length)
            Array.Resize(ref _buffer, Math.Max(_buffer.Length * 2, _count + samples.Length));
        samples.CopyTo(_buffer.AsSpan(_count));
        _count += samples.Length;
    }

    private float[] Emit(long lastAbsolute, long lastOutput = long.MaxValue)
    {
        var list = new List<float>();
        // output p reads x[3p − Behind … 3p + Lead]; it is emitted once that whole
        // window is buffered.
        while (_next <= lastOutput && Factor * _next + Lead <= lastAbsolute)
        {
            // Never negative, because each drop keeps _buffer[0] at or before input 3·_next − 71.
            int start = (int)(Factor * _next - Behind - _base);
            double acc = 0;
            // Convolution: the kernel runs reversed across the window
            for (int j = 0; j < Taps; j++)
                acc += Kernel[j] * _buffer[start + Taps - 1 - j];
            list.Add((float)acc);
            _next++;
        }
        // Drop consumed input, keeping the data behind everything still pending.
        int drop = (int)(Factor * _next - Behind - _base);
        if (drop > 0)
        {
            Array.Copy(_buffer, drop, _buffer, 0, _count - drop);
            _count -= drop;
            _base += drop;
        }
        return list.ToArray();
    }

    // ---- kernel design -------------------------------------------------------------

    private static double[] Design()
    {
        const double pi = Math.PI;
        var h = new double[Taps];
        double fc = CutoffHz / SampleRateHz; // 0.15
        double m = 71.5;                     // centre between taps 71 and 72 (symmetric kernel)
        double i0Beta = BesselI0(KaiserBeta);
        double sum = 0;
        for (int n = 0; n < Taps; n++)
        {
            double t = n - m;
            double ideal = Math.Abs(t) < 1e-12 ? 2 * fc
                : Math.Sin(2 * pi * fc * t) / (pi * t);
            double x = (n - m) / m; // in [−1, 1]; the taps at both ends carry the
                                    // Kaiser floor, not an exact zero
            double w = BesselI0(KaiserBeta * Math.Sqrt(Math.Max(0, 1 - x * x))) / i0Beta;
            h[n] = ideal * w;
            sum += h[n];
        }
        for (int n = 0; n < Taps; n++) h[n] /= sum; // unity gain at DC
        return h;
    }

    private static double BesselI0(double x)
    {
        double term = 1, sum = 1;
        // Sums 59 terms of Σ ((x/2)^k / k!)², each term being the previous one times (x/2k)². For
        // arguments up to β = 8, the terms near k = 60 are far below double precision.
        for (int k = 1; k < 60; k++)
        {
            term *= (x / (2 * k)) * (x / (2 * k));
            sum += term;
        }
        return sum;
    }
}
