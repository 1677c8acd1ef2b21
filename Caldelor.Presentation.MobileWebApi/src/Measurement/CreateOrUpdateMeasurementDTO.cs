/*
 * Describes a measurement sent by a client, with validation on start time, duration and device
 * info, while acoustics, coordinates and a completed survey are optional nested objects.
 */
using System.ComponentModel.DataAnnotations;
using Caldelor.Presentation.MobileWebApi.DTO.Survey;

namespace Caldelor.Presentation.MobileWebApi.DTO.Measurement;

public class CreateOrUpdateMeasurementDTO
{
    public string? Name { get; set; }
    public string? Description { get; set; }

    /// <summary>
    /// The range is inclusive, so 2000-01-01 passes and 1999-12-31 fails.
    /// </summary>
    [Required]
    [Range(typeof(DateTime), "2000-01-01", "9999-12-31", ErrorMessage = "Start timestamp must be after the year 2000")]
    public DateTime StartTimestampUTC { get; set; }

    /// <summary>
    /// Zero passes this range, while any negative duration fails validation.
    /// </summary>
    [Required]
    [Range(0, float.MaxValue, ErrorMessage = "Duration must be a positive number")]
    public float Duration { get; set; }

    [Required]
    public DeviceInformationDTO? DeviceInfo { get; set; }

    public float? MicrophoneCalibrationOffset { get; set; }
    public AcousticsDTO? Acoustics { get; set; }
    public CoordinatesDTO? Coordinates { get; set; }
    public CompletedSurveyDTO? Survey { get; set; }
}
