namespace Caldelor.Audio.Mobile.Processing;

public interface ISoundLevelProcessor
{
    /// <summary>
    /// Equivalent continuous level in dB re pRef: the energy mean over windows of samplesPerWindow
    /// samples starting every samplesBetweenWindows samples; the whole buffer when omitted.
    /// </summary>
    double CalculateLeq(float[] samples, double pRef, int samplesPerWindow = 0, int samplesBetweenWindows = 0);

    /// <summary>
    /// Exponentially time-weighted level per sample in dB re 20 µPa, with the time constant in
    /// seconds (0.125 Fast, 1 Slow).
    /// </summary>
    double[] GetRunningTimeWeightedLeq(float[] samples, int sampleRate, double timeConstant);
}
