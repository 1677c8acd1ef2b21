/*
 * Keeps the ids of measurements still waiting to sync as a JSON array of GUIDs in one Preferences
 * entry. Adding and removing each read the whole set, change it and write it back. Duplicates
 * therefore collapse, and removing an absent id leaves the set unchanged.
 */
using Caldelor.Business.Mobile.Services.Measurements;

namespace Caldelor.Presentation.Mobile.Services.Measurements;

public class MeasurementSyncStore : IMeasurementSyncStore
{
    private const string PendingMeasurementsKey = "pending_measurements";

    public void AddPendingMeasurement(Guid localId)
    {
        var ids = new HashSet<Guid>(GetLocalIds()) { localId };

        Preferences.Set(PendingMeasurementsKey, System.Text.Json.JsonSerializer.Serialize(ids));
    }
    public IEnumerable<Guid> GetLocalIds()
    {
        var idsJson = Preferences.Get(PendingMeasurementsKey, string.Empty);

        var ids = new HashSet<Guid>();

        // A missing key yields the empty-string default, which returns an empty set.
        if (!string.IsNullOrEmpty(idsJson))
        {
            ids = System.Text.Json.JsonSerializer.Deserialize<HashSet<Guid>>(idsJson);
        }
        return ids;
    }
    public void RemovePendingMeasurement(Guid localId)
    {
        var ids = new HashSet<Guid>(GetLocalIds());

        ids.Remove(localId);

        Preferences.Set(PendingMeasurementsKey, System.Text.Json.JsonSerializer.Serialize(ids));
    }
}
