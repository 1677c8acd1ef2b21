/*
 * Holds a device's manufacturer, model and operating system, which only the three-argument
 * constructor sets, plus four optional strings that stay null unless assigned.
 */
using Caldelor.Business.Mobile.Data.Models;

namespace Caldelor.Business.Mobile.Data.Models;

public class DeviceInformation: Identified
{
    /// <summary>
    /// Leaves Manufacturer, Model and OperatingSystem null despite their non-nullable types, so
    /// callers must assign them after construction.
    /// </summary>
    public DeviceInformation()
    {
    }

    /// <summary>
    /// The null! initializers are overwritten by this constructor.
    /// </summary>
    public DeviceInformation(string manufacturer, string model, string operatingSystem)
    {
        Manufacturer = manufacturer;
        Model = model;
        OperatingSystem = operatingSystem;
    }

    public string Manufacturer { get; set; } = null!;
    public string Model { get; set; } = null!;

    public string OperatingSystem { get; set; } = null!;

    public string? Idiom { get; set; }
    public string? DeviceType { get; set; }
    public string? Platform { get; set; }
    public string? VersionString { get; set; }
}
