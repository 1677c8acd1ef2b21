/*
 * Exposes user settings as observable properties that are backed directly by the platform
 * Preferences store, so every read goes to storage rather than to a cached field. Each setter
 * compares the new value with a fresh read and writes before it raises the change notification, so
 * bindings always see the stored value. Calibration is kept as a JSON string. ResetToDefaults goes
 * through the same setters as any other caller.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Caldelor.Business.Mobile.Enums;
using Caldelor.Business.Mobile.Settings;
using System.Text.Json;

namespace Caldelor.Presentation.Mobile.Settings;

/// <summary>
/// Stores each setting in Preferences under a fixed key; enums are stored as ints. Setters write
/// and raise change notifications only when the value differs from the stored one.
/// </summary>
public class Settings : ObservableObject, ISettings
{
    /// <summary>
    /// These key strings are what ties a setting to its saved value, so renaming one makes existing
    /// installs fall back to that setting's default.
    /// </summary>
    private const string FrequencyScaleKey = "setting_frequency_scale";
    private const string UpdateRateKey = "setting_update_rate";
    private const string ColorMapKey = "setting_color_map";
    private const string SampleRateKey = "setting_sample_rate";
    private const string DesiredFFTTimeIntervalKey = "setting_desired_fft_time_interval";
    private const string FrequencyBinCountKey = "setting_frequency_bin_count";
    private const string BufferSizeKey = "setting_buffer_size";
    private const string CalibrationSettingsKey = "setting_calibration";

    public FrequencyScale FrequencyScale
    {
        // A stored int that matches no member of the enum still casts without error and is
        // returned as an undefined enum value.
        get => (FrequencyScale)Preferences.Get(FrequencyScaleKey, (int)FrequencyScale.Linear);
        set
        {
            if (value != FrequencyScale)
            {
                Preferences.Set(FrequencyScaleKey, (int)value);
                OnPropertyChanged(nameof(FrequencyScale));
            }
        }
    }

    public UpdateRate UpdateRate
    {
        get => (UpdateRate)Preferences.Get(UpdateRateKey, (int)UpdateRate.Slow);
        set
        {
            if (value != UpdateRate)
            {
                Preferences.Set(UpdateRateKey, (int)value);
                OnPropertyChanged(nameof(UpdateRate));
            }
        }
    }

    public ColorMap ColorMap
    {
        get => (ColorMap)Preferences.Get(ColorMapKey, (int)ColorMap.Jet);
        set
        {
            if (value != ColorMap)
            {
                Preferences.Set(ColorMapKey, (int)value);
                OnPropertyChanged(nameof(ColorMap));
            }
        }
    }
    public int SampleRate
    {
        get => Preferences.Get(SampleRateKey, 48000);
        set
        {
            // The comparison calls the getter, so on a fresh install setting 48000 writes nothing,
            // because the default already equals it.
            if (value != SampleRate)
            {
                Preferences.Set(SampleRateKey, value);
                OnPropertyChanged(nameof(SampleRate));
            }
        }
    }
    public double DesiredFFTTimeInterval
    {
        get
        {
            // Defaults to one FFT per frame at 60 frames per second, about 0.0167 seconds.
            return Preferences.Get(DesiredFFTTimeIntervalKey, 1.0 / 60);
        }
        set
        {
            // This is an exact double comparison, so a value that differs only by rounding from
            // the stored one still counts as a change and is written.
            if (value != DesiredFFTTimeInterval)
            {
                Preferences.Set(DesiredFFTTimeIntervalKey, value);
                OnPropertyChanged(nameof(DesiredFFTTimeInterval));
            }
        }
    }
    public int FrequencyBinCount
    {
        get => Preferences.Get(FrequencyBinCountKey, 256);
        set
        {
            if (value != FrequencyBinCount)
            {
                Preferences.Set(FrequencyBinCountKey, value);
                OnPropertyChanged(nameof(FrequencyBinCount));
            }
        }
    }
    public int BufferSize
    {
        get => Preferences.Get(BufferSizeKey, 1024);
        set
        {
            if (value != BufferSize)
            {
                Preferences.Set(BufferSizeKey, value);
                OnPropertyChanged(nameof(BufferSize));
            }
        }
    }
    public CalibrationSettings? CalibrationSettings
    {
        // Missing, empty or unparsable JSON all read as null rather than throwing.
        get
        {
            try
            {
                var storedString = Preferences.Get(CalibrationSettingsKey, null);
                if (!string.IsNullOrEmpty(storedString))
                {
                    // The JSON literal null deserializes to null, which is exactly what the setter
                    // stores when it is given null.
                    return JsonSerializer.Deserialize<CalibrationSettings>(storedString);
                }
            }
            catch (JsonException)
            {
            }
            return null;
        }
        set
        {
            // Compares against a freshly deserialized object, so the result depends on how
            // CalibrationSettings defines equality.
            if (value != CalibrationSettings)
            {
                // Assigning null stores the string "null" rather than removing the key, and the
                // getter reads that back as null.
                Preferences.Set(CalibrationSettingsKey, JsonSerializer.Serialize(value));
                OnPropertyChanged(nameof(CalibrationSettings));
            }
        }
    }

    /// <summary>
    /// Sample rate, FFT interval, bin count and buffer size keep their stored values here.
    /// </summary>
    public void ResetToDefaults()
    {
        // Each assignment runs its setter, so a setting already at its default is not rewritten
        // and raises no notification.
        FrequencyScale = FrequencyScale.Linear;
        UpdateRate = UpdateRate.Slow;
        ColorMap = ColorMap.Jet;
        CalibrationSettings = null;
    }
}
