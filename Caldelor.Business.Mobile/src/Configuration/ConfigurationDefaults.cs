/*
 * Builds the default configuration table: DefaultValues maps keys from ConfigurationKeys to string
 * values, ValueOverrides replaces some of them, and GetDefaultValues merges the two and returns
 * the result.
 */
namespace Caldelor.Business.Mobile.Configuration;

using static ConfigurationKeys;

public static class ConfigurationDefaults
{
    private static Dictionary<string, string> DefaultValues = new Dictionary<string, string>()
    {
        {LandingPage.CalibrationButtonEnabled, "true"},
        
        {Message.Maintenance.ShowMaintenanceMessage, "false"},
        {Message.Maintenance.MessageText, "We are currently undergoing maintenance. During this time, the app will be temporarily unavailable. Thank you for your patience."},
        
        {Message.Popup.ShowPopupMessage, "false"},
        {Message.Popup.MessageTitle, "Announcement"},
        {Message.Popup.MessageContent, "Have a nice day!"},
        
    };

    /// <summary>
    /// Entries here win over DefaultValues, so landing_calibration_enabled comes out as "false"
    /// rather than "true".
    /// </summary>
    private static Dictionary<string, string> ValueOverrides = new Dictionary<string, string>()
    {
        {LandingPage.CalibrationButtonEnabled, "false"}
    };
    
    public static Dictionary<string, string> GetDefaultValues()
    {
        // defaults refers to the same dictionary as DefaultValues, not a copy. The loop therefore
        // writes the overrides into the static table, and every call returns that one shared
        // instance.
        var defaults = DefaultValues;

        foreach (var valueOverride in ValueOverrides)
            defaults[valueOverride.Key] = valueOverride.Value;

        return defaults;
    }
}
