/*
 * Has an Initialize step, marks measurements as pending and syncs pending measurements
 * asynchronously.
 */
using Caldelor.Business.Mobile.Data.Models;

namespace Caldelor.Business.Mobile.Services.Measurements;

public interface IMeasurementSyncService
{
    public void Initialize();
    public void AddPendingMeasurement(Measurement measurement);
    public Task SyncPendingMeasurements();
}
