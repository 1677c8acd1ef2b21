/*
 * Holds a fixed user-property name string for analytics.
 */
namespace Caldelor.Business.Mobile.Services.Analytics;

public static class UserProperties
{
    public const string HasCompletedCalibration = "has_completed_calibration";
}
