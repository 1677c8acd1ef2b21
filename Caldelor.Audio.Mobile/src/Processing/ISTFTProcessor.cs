namespace Caldelor.Applications.Valtebex.Audio.Processing;

public interface ISTFTProcessor
{
    /// <summary>
    /// FFT length in samples; the spectrum has WindowSize / 2 bins of SampleRate / WindowSize Hz.
    /// </summary>
    int WindowSize { get; }

    /// <summary>
    /// Mean power per frequency bin in Pa² over the buffer's frames; AudioUtilities.PowerToDB
    /// gives each bin's level.
    /// </summary>
    double[] CalculateSpectrogram(float[] buffer);
}
