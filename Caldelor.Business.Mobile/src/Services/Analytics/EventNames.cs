/*
 * Fixed analytics event names. Each class in Events sets its EventName from one of these, so
 * changing a value changes the name that gets tracked.
 */
namespace Caldelor.Business.Mobile.Services.Analytics;

public static class EventNames
{
    public const string CalibrationStarted = "calibration_started";
    public const string CalibrationCompleted = "calibration_completed";
    
    public const string SurveyStarted = "survey_started";
    public const string SurveyCompleted = "survey_completed";
    
    public const string MeasurementUploaded = "measurement_uploaded";
    public const string RecordingUploaded = "recording_uploaded";
}
