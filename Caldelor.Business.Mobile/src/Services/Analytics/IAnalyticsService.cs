/*
 * Analytics sink that tracks events, either as Events objects or as a name plus optional
 * parameters, along with screens and user properties.
 */
namespace Caldelor.Business.Mobile.Services.Analytics;

public interface IAnalyticsService
{
    void TrackEvent(Events.BaseEvent trackedEvent);
    void TrackEvent(string eventName, IDictionary<string, string>? parameters);
    void TrackScreen(string screenName, Type screenClass);
    void SetUserProperty(string propertyName, string value);
}
