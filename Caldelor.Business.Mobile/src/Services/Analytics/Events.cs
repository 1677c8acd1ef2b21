/*
 * Builds analytics events as objects that pair a name from EventNames with optional string
 * parameters, for IAnalyticsService.TrackEvent. Each subclass sets both in its constructor. The
 * started and uploaded events carry one "source" entry, while the two completed events leave
 * Parameters unset.
 */
namespace Caldelor.Business.Mobile.Services.Analytics;

public static class Events
{
    public abstract class BaseEvent()
    {
        public string EventName { get; set; }
        /// <summary>
        /// Parameters stays null, not empty, for events without parameters, so code reading it has
        /// to handle null.
        /// </summary>
        public Dictionary<string, string> Parameters { get; set; } = null;

    }
    public class CalibrationStartedEvent : BaseEvent
    {
        /// <summary>
        /// source is stored as given; a Dictionary accepts null as a value, so a null source is
        /// kept too.
        /// </summary>
        public CalibrationStartedEvent(string source)
        {
            EventName = EventNames.CalibrationStarted;
            Parameters = new Dictionary<string, string>()
            {
                {"source", source}
            };
        }
    }

    public class CalibrationCompletedEvent : BaseEvent
    {
        public CalibrationCompletedEvent()
        {
            EventName = EventNames.CalibrationCompleted;
        }
    }



    public class SurveyStartedEvent : BaseEvent
    {
        public SurveyStartedEvent(string source)
        {
            EventName = EventNames.SurveyStarted;
            Parameters = new Dictionary<string, string>()
            {
                {"source", source}
            };
        }
    }

    public class SurveyCompletedEvent : BaseEvent
    {
        public SurveyCompletedEvent()
        {
            EventName = EventNames.SurveyCompleted;
        }
    }

    public class MeasurementUploadedEvent : BaseEvent
    {
        public MeasurementUploadedEvent(string source)
        {
            EventName = EventNames.MeasurementUploaded;
            Parameters = new Dictionary<string, string>()
            {
                {"source", source }
            };
        }
    }
    
    public class RecordingUploadedEvent : BaseEvent
    {
        public RecordingUploadedEvent(string source)
        {
            EventName = EventNames.RecordingUploaded;
            Parameters = new Dictionary<string, string>()
            {
                {"source", source }
            };
        }
    }
}
