/*
 * Describes the sending device in six nullable strings, none of them validated, so any may be
 * missing.
 */
namespace Caldelor.Presentation.MobileWebApi.DTO.Measurement;

public class DeviceInformationDTO
{
    public string? Model { get; set; }
    public string? Manufacturer { get; set; }
    public string? DeviceType { get; set; }
    public string? Idiom { get; set; }
    public string? Platform { get; set; }
    public string? VersionString { get; set; }
}
