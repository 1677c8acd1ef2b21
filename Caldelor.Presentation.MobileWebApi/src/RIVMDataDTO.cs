/*
 * Has the same fields and attributes as DeMorgenDataDTO: required sensor id, timestamp and three
 * levels, with optional coordinates.
 */
using System.ComponentModel.DataAnnotations;

namespace Caldelor.Presentation.MobileWebApi.DTO;

public class RIVMDataDTO
{
    [Required]
    public string SensorId { get; set; }

    [Required]
    public DateTime TimeStamp { get; set; }
    public double? Longitude { get; set; }
    public double? Latitude { get; set;}
    [Required]
    public double LAeqt { get; set; }
    [Required]
    public double LAMin { get; set; }
    [Required]
    public double LAMax { get; set; }
}
