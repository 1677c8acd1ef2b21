/*
 * Location access: checks or requests permission, fetches coordinates with optional cancellation
 * and a retry count defaulting to 3, and stops locating.
 */
using Caldelor.Business.Mobile.Data.Models;

namespace Caldelor.Business.Mobile.Services.Location;

public interface ILocationService
{
    public Task<bool> HasOrRequestLocationPermission();
    Task<Coordinates> GetLocationAsync(CancellationTokenSource? cancellationTokenSource = null, int retries = 3);
    void StopDeterminingLocation();
}
