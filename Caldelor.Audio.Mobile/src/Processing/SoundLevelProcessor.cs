namespace Caldelor.Audio.Mobile.Processing;

public class SoundLevelProcessor : ISoundLevelProcessor
{
    /// <summary>
    /// Averages power rather than dB over the windows; a step below the window size makes them
    /// overlap.
    /// </summary>
    public double CalculateLeq(float[] samples, double pRef, int samplesPerWindow = 0, int samplesBetweenWindows = 0)
    {
        int window = samplesPerWindow > 0 && samplesPerWindow <= samples.Length ? samplesPerWindow : samples.Length;
        int step = samplesBetweenWindows > 0 ? samplesBetweenWindows : Math.Max(1, window);
        double sum = 0;
        int windows = 0;
        // Samples after the last full window are skipped: 10 samples in windows of 4 use only
        // samples 0 to 7.
        for (int start = 0; start + window <= samples.Length; start += step, windows++)
        {
            double squares = 0;
            for (int i = start; i < start + window; i++) squares += (double)samples[i] * samples[i];
            sum += squares / window;
        }
        return AudioUtilities.PowerToDB(sum / windows, pRef);
    }

    /// <summary>
    /// An empty array throws, because Math.Clamp gets a minimum of 1 above a maximum of 0.
    /// </summary>
    public double[] GetRunningTimeWeightedLeq(float[] samples, int sampleRate, double timeConstant)
    {
        // Per-sample weight of the exponential average: 0.125 s at 48000 Hz gives about 0.000167.
        double alpha = 1 - Math.Exp(-1 / (timeConstant * sampleRate));
        // The average starts at the mean square of the first time constant, as if the sound had
        // been going on before, so the start does not rise from silence.
        int settle = Math.Clamp((int)(timeConstant * sampleRate), 1, samples.Length);
        double power = 0;
        for (int i = 0; i < settle; i++) power += (double)samples[i] * samples[i];
        power /= settle;
        var levels = new double[samples.Length];
        for (int i = 0; i < samples.Length; i++)
        {
            power += alpha * ((double)samples[i] * samples[i] - power);
            levels[i] = AudioUtilities.PowerToDB(power);
        }
        return levels;
    }
}
