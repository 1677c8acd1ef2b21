namespace Caldelor.Audio.Mobile.Processing;

public class AWeightedFilter
{
    public AWeightedFilter(int length) { }

    public float[] Process(float[] input) => throw new NotImplementedException();
}
