namespace Caldelor.Applications.Valtebex.Audio.Processing;

public class STFTProcessor : ISTFTProcessor
{
    public int WindowSize => 512;

    public double[] CalculateSpectrogram(float[] buffer) => throw new NotImplementedException();
}
