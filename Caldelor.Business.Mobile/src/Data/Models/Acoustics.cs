namespace Caldelor.Business.Mobile.Data.Models;

/// <summary>
/// A-weighted levels in dB: the equivalent level and the extremes of the Slow (1 s) and Fast
/// (0.125 s) running levels.
/// </summary>
public class Acoustics
{
    public double LAeq { get; set; }
    public double LASmax { get; set; }
    public double LASmin { get; set; }
    public double LAFmax { get; set; }
    public double LAFmin { get; set; }
}
