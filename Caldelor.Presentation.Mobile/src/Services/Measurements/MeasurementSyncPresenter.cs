/*
 * Starts a sync of pending measurements each time connectivity changes to full internet access.
 * The handler subscribes to the static Connectivity event in the constructor.
 */
using Caldelor.Business.Mobile.Services.Measurements;

namespace Caldelor.Presentation.Mobile.Services.Measurements;

public class MeasurementSyncPresenter
{
    private readonly IMeasurementSyncService _syncService;

    public MeasurementSyncPresenter(IMeasurementSyncService syncService)
    {
        _syncService = syncService;

        Connectivity.ConnectivityChanged += OnConnectivityChanged;
    }
    private async void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
    {
        // Local, constrained or no access does nothing.
        if (e.NetworkAccess == NetworkAccess.Internet)
        {
            await _syncService.SyncPendingMeasurements();
        }
    }
}
