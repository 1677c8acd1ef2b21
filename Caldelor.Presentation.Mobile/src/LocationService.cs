using Caldelor.Business.Mobile.Data.Models;
using Caldelor.Business.Mobile.Services.Location;

namespace Caldelor.Presentation.Mobile;

/// <summary>
/// The phone's position through Geolocation. Each instance runs one lookup at a time, which
/// StopDeterminingLocation cancels.
/// </summary>
public class LocationService : ILocationService
{
    private CancellationTokenSource? _cancellationTokenSource;

    public async Task<bool> HasOrRequestLocationPermission()
    {
        var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
        if (status != PermissionStatus.Granted)
        {
            status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
        }
        return status == PermissionStatus.Granted;
    }

    /// <summary>
    /// Tries up to retries times for a fresh position. When every try fails, or the lookup is
    /// stopped, the last known position is returned, or null when there is none.
    /// </summary>
    public async Task<Coordinates> GetLocationAsync(CancellationTokenSource? cancellationTokenSource = null, int retries = 3)
    {
        var cancellation = _cancellationTokenSource = cancellationTokenSource ?? new CancellationTokenSource();
        var request = new GeolocationRequest(GeolocationAccuracy.Best, TimeSpan.FromSeconds(10));

        for (int attempt = 0; attempt < retries && !cancellation.IsCancellationRequested; attempt++)
        {
            try
            {
                var location = await Geolocation.Default.GetLocationAsync(request, cancellation.Token);
                if (location != null)
                {
                    return ToCoordinates(location);
                }
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (Exception ex)
            {
                // A failed try (no fix, location off) is followed by the next one.
                Console.WriteLine(ex.Message);
            }
        }

        var lastKnown = await Geolocation.Default.GetLastKnownLocationAsync();
        return lastKnown == null ? null : ToCoordinates(lastKnown);
    }

    public void StopDeterminingLocation()
    {
        _cancellationTokenSource?.Cancel();
    }

    private static Coordinates ToCoordinates(Location location) => new()
    {
        Latitude = location.Latitude,
        Longitude = location.Longitude,
        Accuracy = location.Accuracy
    };
}
