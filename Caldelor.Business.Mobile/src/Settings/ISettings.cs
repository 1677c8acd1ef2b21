/*
 * Measurement and display settings that raise change notifications: scale, update rate, color map,
 * sample rate, buffer size, FFT bin count and calibration. DesiredFFTTimeInterval is read-only,
 * and ResetToDefaults resets the settings.
 */
namespace Caldelor.Business.Mobile.Settings;
using Caldelor.Business.Mobile.Enums;
using System.ComponentModel;

public interface ISettings: INotifyPropertyChanged
{
    FrequencyScale FrequencyScale { get; set; }

    UpdateRate UpdateRate { get; set; }

    ColorMap ColorMap { get; set; }

    int SampleRate { get; set; }

    int BufferSize { get; set; }
    double DesiredFFTTimeInterval { get; }
    int FrequencyBinCount { get; set; }

    CalibrationSettings CalibrationSettings { get; set; }
    
    void ResetToDefaults();
}
