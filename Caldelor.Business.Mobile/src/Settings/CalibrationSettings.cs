/*
 * Stores two readings whose difference is the offset: uncalibrated 35 and calibrated 40 give 5.
 */
namespace Caldelor.Business.Mobile.Settings;

public class CalibrationSettings
{
    public float UncalibratedMeasurement { get; set; }
    public float CalibratedMeasurement { get; set; }
    public float MicrophoneOffset => CalibratedMeasurement - UncalibratedMeasurement;
}
