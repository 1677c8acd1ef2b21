using System.Linq;
using Caldelor.Audio.Mobile;
using Caldelor.Audio.Mobile.Processing;
using Caldelor.Business.Mobile.Data.Models;
namespace Caldelor.Business.Mobile.Services.Acoustics
{
    public class AcousticsService
    {
        private readonly ISoundLevelProcessor _soundLevelProcessor;

        public AcousticsService(ISoundLevelProcessor soundLevelProcessor)
        {
            _soundLevelProcessor = soundLevelProcessor;
        }

        public Data.Models.Acoustics GetAcoustics(Recording recording)
        {
            float[] input = recording.Data;
            // The filter is sized to the full recording length.
            AWeightedFilter aWeightedFilter = new AWeightedFilter(recording.Data.Length);
            float[] array = aWeightedFilter.Process(input);
            // 2E-05 is the reference pressure in pascals (20 µPa) used for sound pressure levels.
            double num = 2E-05;
            int samplesPerWindow = 512;
            // Windows of 512 samples overlap by half, advancing 256 samples each step.
            int samplesBetweenWindows = 256;
            double pRef = num;
            double leq = _soundLevelProcessor.CalculateLeq(array, pRef, samplesPerWindow, samplesBetweenWindows);
            // Time constants of 0.125 s and 1 s are the standard Fast and Slow weightings, which
            // give the F and S maxima and minima.
            double[] runningTimeWeightedLeq = _soundLevelProcessor.GetRunningTimeWeightedLeq(array, recording.SampleRate, 0.125);
            double[] runningTimeWeightedLeq2 = _soundLevelProcessor.GetRunningTimeWeightedLeq(array, recording.SampleRate, 1.0);
            return new Data.Models.Acoustics
            {
                LAeq = leq,
                LAFmax = runningTimeWeightedLeq.Max(),
                LAFmin = runningTimeWeightedLeq.Min(),
                LASmax = runningTimeWeightedLeq2.Max(),
                LASmin = runningTimeWeightedLeq2.Min()
            };
        }
    }
}
