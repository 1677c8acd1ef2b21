/*
 * Holds a latitude and longitude, with an accuracy that may be null.
 */
namespace Caldelor.Presentation.MobileWebApi.DTO.Measurement;

public class CoordinatesDTO
{
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public double? Accuracy { get; set; }
}
