using System.ComponentModel.DataAnnotations;
using Caldelor.Audio.Mobile;
using Riok.Mapperly.Abstractions;

namespace Caldelor.Business.Mobile.Data.Models;

/// <summary>
/// The annotations repeat the web API's rules, so MeasurementService.Upload refuses a measurement
/// before any network call. DeviceInfo is filled in on upload when it is missing.
/// </summary>
public class Measurement : Identified
{
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }

    [Range(typeof(DateTime), "2000-01-01", "9999-12-31", ErrorMessage = "Start timestamp must be after the year 2000")]
    public DateTime StartTimestampUTC { get; set; }

    [Range(0, float.MaxValue, ErrorMessage = "Duration must be a positive number")]
    public float Duration { get; set; }

    public float? MicrophoneCalibrationOffset { get; set; }
    public DeviceInformation? DeviceInfo { get; set; }
    public Acoustics? Acoustics { get; set; }
    public Coordinates? Coordinates { get; set; }
    public Survey.CompletedSurvey? Survey { get; set; }

    /// <summary>
    /// The audio stays on the phone (stored as a WAV under LocalId) and is uploaded on its own.
    /// </summary>
    [MapperIgnore]
    public Recording? Recording { get; set; }
}
