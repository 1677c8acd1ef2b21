namespace Caldelor.Business.Mobile.Data.Models;

/// <summary>
/// Accuracy is null when the device gave none.
/// </summary>
public class Coordinates
{
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public double? Accuracy { get; set; }
}
