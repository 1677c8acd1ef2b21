/*
 * Adds an id and an audio-recording flag to the inherited measurement fields and their validation
 * attributes.
 */
namespace Caldelor.Presentation.MobileWebApi.DTO.Measurement;

public class MeasurementDTO : CreateOrUpdateMeasurementDTO
{
    public Guid Id { get; set; }
    public bool HasAudioRecording { get; set; }
}
