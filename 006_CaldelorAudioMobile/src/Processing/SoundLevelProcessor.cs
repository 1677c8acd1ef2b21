namespace Caldelor.Audio.Mobile.Processing;

public class SoundLevelProcessor : ISoundLevelProcessor
{
    public double CalculateLeq(float[] samples, double pRef, int samplesPerWindow = 0, int samplesBetweenWindows = 0)
        => throw new NotImplementedException();

    public double[] GetRunningTimeWeightedLeq(float[] samples, int sampleRate, double timeConstant)
        => throw new NotImplementedException();
}
