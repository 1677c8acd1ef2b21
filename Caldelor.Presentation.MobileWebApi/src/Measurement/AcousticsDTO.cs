/*
 * Groups five sound levels as plain doubles; any value not supplied stays zero.
 */
namespace Caldelor.Presentation.MobileWebApi.DTO.Measurement;

public class AcousticsDTO
{
    public double LAeq { get; set; }
    public double LASmax { get; set; }
    public double LASmin { get; set; }
    public double LAFmax { get; set; }
    public double LAFmin { get; set; }
}
