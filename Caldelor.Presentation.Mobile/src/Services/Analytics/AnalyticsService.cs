/*
 * Sends the app's analytics calls to Firebase Analytics, using the FirebaseAnalytics instance for
 * the current MAUI activity. Events, screen views and user properties are covered, and all event
 * parameters are passed as string values in an Android Bundle.
 */
using Android.OS;
using Microsoft.Maui.ApplicationModel;
using Firebase.Analytics;
using Caldelor.Business.Mobile.Services.Analytics;
using static Caldelor.Business.Mobile.Services.Analytics.Events;

namespace Caldelor.Presentation.Mobile.Services.Analytics;

public class AnalyticsService : IAnalyticsService
{
    public void TrackEvent(BaseEvent trackedEvent)
    {
        // Unpacks the event's name and parameters and reuses the dictionary overload.
        TrackEvent(trackedEvent.EventName, trackedEvent.Parameters);
    }

    public void TrackEvent(string eventName, IDictionary<string, string>? parameters)
    {
        Bundle eventParams = new Bundle();

        // A null dictionary sends the event with an empty bundle.
        if (parameters != null)
        {
            foreach (var param in parameters)
            {
                eventParams.PutString(param.Key, param.Value);
            }
        }
        // Log custom event
        FirebaseAnalytics.GetInstance(Platform.CurrentActivity)
            .LogEvent(eventName, eventParams);
    }

    public void TrackScreen(string screenName, Type screenClass)
    {
        Bundle eventParams = new();
        // Uses Firebase's screen_view event. The class is reported by its short type name, so a
        // type MainPage gives "MainPage".
        eventParams.PutString("screen_name", screenName);
        eventParams.PutString("screen_class", screenClass.Name);

        FirebaseAnalytics.GetInstance(Platform.CurrentActivity)
            .LogEvent("screen_view", eventParams);
    }

    public void SetUserProperty(string propertyName, string value)
    {
        FirebaseAnalytics
            .GetInstance(Platform.CurrentActivity)
            .SetUserProperty(propertyName, value);
    }
}
