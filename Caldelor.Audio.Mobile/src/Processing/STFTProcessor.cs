using System.Numerics;
using Caldelor.Audio.Mobile;

namespace Caldelor.Applications.Valtebex.Audio.Processing;

/// <summary>
/// Short-time Fourier transform with Hann-windowed frames overlapping by half.
/// </summary>
public class STFTProcessor : ISTFTProcessor
{
    /// <summary>
    /// Twice the default frequency bin count of 256 that the spectrum and spectrogram show.
    /// </summary>
    public int WindowSize => 512;

    /// <summary>
    /// One-sided power per bin averaged over the frames, scaled so that the bins of a signal add up
    /// to its mean square pressure. A buffer shorter than a frame is padded with zeros.
    /// </summary>
    public double[] CalculateSpectrogram(float[] buffer)
    {
        int size = WindowSize, hop = size / 2;
        var window = new double[size];
        double windowEnergy = 0;
        for (int i = 0; i < size; i++)
        {
            window[i] = 0.5 * (1 - Math.Cos(2 * Math.PI * i / size));
            windowEnergy += window[i] * window[i];
        }

        var power = new double[size / 2];
        int frames = Math.Max(1, (buffer.Length - size) / hop + 1);
        var frame = new Complex[size];
        for (int f = 0; f < frames; f++)
        {
            for (int i = 0; i < size; i++)
            {
                int n = f * hop + i;
                frame[i] = n < buffer.Length ? buffer[n] * window[i] : 0;
            }
            Fft(frame);
            for (int k = 0; k < power.Length; k++)
                power[k] += (k == 0 ? 1 : 2) * frame[k].Magnitude * frame[k].Magnitude / (size * windowEnergy * frames);
        }
        return power;
    }

    /// <summary>
    /// In-place radix-2 FFT; the length is a power of two.
    /// </summary>
    private static void Fft(Complex[] x)
    {
        int n = x.Length;
        for (int i = 1, j = 0; i < n; i++)
        {
            int bit = n >> 1;
            for (; (j & bit) != 0; bit >>= 1) j ^= bit;
            j |= bit;
            if (i < j) (x[i], x[j]) = (x[j], x[i]);
        }
        for (int len = 2; len <= n; len <<= 1)
        {
            var step = Complex.FromPolarCoordinates(1, -2 * Math.PI / len);
            for (int i = 0; i < n; i += len)
            {
                Complex w = 1;
                for (int k = 0; k < len / 2; k++, w *= step)
                {
                    Complex u = x[i + k], v = x[i + k + len / 2] * w;
                    x[i + k] = u + v;
                    x[i + k + len / 2] = u - v;
                }
            }
        }
    }
}
