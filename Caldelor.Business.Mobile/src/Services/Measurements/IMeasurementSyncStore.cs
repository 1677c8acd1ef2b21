/*
 * Tracks pending measurements by local Guid id: add, list and remove.
 */
namespace Caldelor.Business.Mobile.Services.Measurements;

public interface IMeasurementSyncStore
{
    void AddPendingMeasurement(Guid localId);
    IEnumerable<Guid> GetLocalIds();
    void RemovePendingMeasurement(Guid localId);
}
