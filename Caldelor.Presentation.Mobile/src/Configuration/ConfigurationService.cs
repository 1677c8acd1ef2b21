/*
 * Reads typed settings from Firebase Remote Config. Construction starts a background setup that
 * applies the minimum fetch interval and registers local defaults, then fetches and activates
 * remote values. GetValue returns the stored string as it is for string, and otherwise
 * JSON-deserializes it.
 */
using System.Text.Json;
using Firebase.RemoteConfig;
using Caldelor.Business.Mobile.Configuration;
using Android.Gms.Extensions;

namespace Caldelor.Presentation.Mobile.Configuration;

public class ConfigurationService : IConfigService
{
    private Task? _initializationTask;
    private readonly int _minimumFetchInterval = 900; // 15 minutes

    public ConfigurationService()
    {
        InitializeAsync();
    }
    
    public T GetValue<T>(string key, T defaultValue = default)
    {
        var value = FirebaseRemoteConfig.Instance.GetString(key);

        // An empty string returns defaultValue.
        if (string.IsNullOrEmpty(value))
            return defaultValue;
        
        if (typeof(T) == typeof(string))
            return (T)(object)value;
        
        // For int, "42" becomes 42, while text that is not valid JSON throws.
        return JsonSerializer.Deserialize<T>(value);
    }

    /// <summary>
    /// ??= lets concurrent callers share one running task, and clearing it at the end lets a later
    /// call initialize again.
    /// </summary>
    public Task InitializeAsync() => _initializationTask ??= Task.Run(async () =>
    {
        var configSettings = new FirebaseRemoteConfigSettings.Builder()
            .SetMinimumFetchIntervalInSeconds(_minimumFetchInterval)
            .Build();
        
        await FirebaseRemoteConfig.Instance.SetConfigSettingsAsync(configSettings);
        await FirebaseRemoteConfig.Instance.SetDefaultsAsync(ConfigurationDefaults.GetDefaultValues().ToDictionary(i => i.Key, i => (Java.Lang.Object)new Java.Lang.String(i.Value)));
        
        await FetchAndActivateAsync();

        _initializationTask = null;
    });

    public async Task FetchAndActivateAsync()
    {
        // Failures are only logged, so the last activated values or the defaults stay in use.
        try
        {
            await FirebaseRemoteConfig.Instance.FetchAsync();
            await FirebaseRemoteConfig.Instance.Activate().AsAsync();
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }
    }
}
