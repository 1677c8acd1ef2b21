/*
 * Maps each UpdateRate to a number: Slow 1, Fast 0.5, Impulse 0.25; any other value, such as an
 * undefined cast, throws ArgumentOutOfRangeException.
 */
using Caldelor.Business.Mobile.Enums;

namespace Caldelor.Business.Mobile.Settings;

public static class SettingsExtensions
{
    public static double ToValue(this UpdateRate updateRate)
    {
        return updateRate switch
        {
            UpdateRate.Slow => 1,
            UpdateRate.Fast => 0.5,
            UpdateRate.Impulse => 0.25,
            _ => throw new ArgumentOutOfRangeException(nameof(updateRate), updateRate, null)
        };
    }
}
