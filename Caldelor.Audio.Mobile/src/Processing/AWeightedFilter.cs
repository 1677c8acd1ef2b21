using System.Numerics;

namespace Caldelor.Audio.Mobile.Processing;

/// <summary>
/// A frequency weighting (IEC 61672) for 48 kHz samples as three biquad sections, obtained from the
/// analogue poles by the bilinear transform with each pole frequency prewarped, and scaled to 0 dB
/// at 1 kHz. The filter state carries over between buffers, so a stream can be processed in
/// buffers of any length.
/// </summary>
public class AWeightedFilter
{
    private const double SampleRate = 48000;

    // Pole frequencies of the analogue A weighting in Hz.
    private const double F1 = 20.598997, F2 = 107.65265, F3 = 737.86223, F4 = 12194.217;

    // Per section: b0, b1, b2, a1, a2 (a0 = 1).
    private readonly double[][] _sections;
    private readonly double[][] _state;

    /// <summary>
    /// The length is the buffer length the caller expects; Process takes buffers of any length.
    /// </summary>
    public AWeightedFilter(int length)
    {
        double p1 = Pole(F1), p2 = Pole(F2), p3 = Pole(F3), p4 = Pole(F4);
        // Four zeros at 0 Hz and, for the two excess analogue poles, two zeros at the Nyquist
        // frequency.
        _sections =
        [
            [1, -2, 1, -2 * p1, p1 * p1],
            [1, -2, 1, -(p2 + p3), p2 * p3],
            [1, 2, 1, -2 * p4, p4 * p4]
        ];
        double gain = 1 / Complex.Abs(Response(1000));
        for (int i = 0; i < 3; i++) _sections[0][i] *= gain;
        _state = [new double[2], new double[2], new double[2]];
    }

    public float[] Process(float[] input)
    {
        var output = new float[input.Length];
        for (int n = 0; n < input.Length; n++)
        {
            double x = input[n];
            for (int s = 0; s < 3; s++)
            {
                // Transposed direct form II.
                double[] c = _sections[s], z = _state[s];
                double y = c[0] * x + z[0];
                z[0] = c[1] * x - c[3] * y + z[1];
                z[1] = c[2] * x - c[4] * y;
                x = y;
            }
            output[n] = (float)x;
        }
        return output;
    }

    /// <summary>
    /// The digital pole for an analogue pole at -2πf, with f prewarped so the corner stays at f.
    /// </summary>
    private static double Pole(double f)
    {
        double w = Math.Tan(Math.PI * f / SampleRate);
        return (1 - w) / (1 + w);
    }

    private Complex Response(double frequency)
    {
        Complex zInv = Complex.FromPolarCoordinates(1, -2 * Math.PI * frequency / SampleRate), h = 1;
        foreach (var c in _sections)
            h *= (c[0] + zInv * (c[1] + zInv * c[2])) / (1 + zInv * (c[3] + zInv * c[4]));
        return h;
    }
}
