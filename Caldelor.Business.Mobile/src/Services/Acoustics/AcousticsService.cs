/*
 * Turns a recording's samples into A-weighted sound levels. The samples are A-weighted first. The
 * injected processor then computes one equivalent level over overlapping windows, plus two running
 * time-weighted level series. The maxima and minima of those series fill the rest of the result.
 */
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
            AWeightedFilter aWeightedFilter = new AWeightedFilter(recording.Data.Length);
            float[] aWeightedData = aWeightedFilter.Process(input);
            // 20 micropascals is the standard reference pressure for sound pressure level in
            // decibels.
            double pRef = 2E-05;
            int samplesPerWindow = 512;
            // Each window is 512 samples long and a new one starts every 256 samples, so
            // consecutive windows overlap by half.
            int samplesBetweenWindows = 256;
            double leq = _soundLevelProcessor.CalculateLeq(aWeightedData, pRef, samplesPerWindow, samplesBetweenWindows);
            // Time constants of 0.125 s and 1 s are the standard Fast and Slow weightings; these
            // are the F and S in the result fields.
            double[] fastRunningLeqValues = _soundLevelProcessor.GetRunningTimeWeightedLeq(aWeightedData, recording.SampleRate, 0.125);
            double[] slowRunningLeqValues = _soundLevelProcessor.GetRunningTimeWeightedLeq(aWeightedData, recording.SampleRate, 1.0);
            // Max and Min from LINQ throw if the processor returns an empty series.
            return new Data.Models.Acoustics
            {
                LAeq = leq,
                LAFmax = fastRunningLeqValues.Max(),
                LAFmin = fastRunningLeqValues.Min(),
                LASmax = slowRunningLeqValues.Max(),
                LASmin = slowRunningLeqValues.Min()
            };
        }
    }
}
