using LiteDB;
using Caldelor.Business.Mobile.Data.Models;
using Caldelor.Business.Mobile.Storage.Local;

namespace Caldelor.Presentation.Mobile.Data.Local.Repositories;

/// <summary>
/// Keeps measurements in a LiteDB file in the app's data folder, keyed by their local id. The
/// recording's samples stay in its WAV file (see AudioStorage), so a stored measurement comes back
/// without its Recording.
/// </summary>
public class LocalMeasurementRepository : ILocalMeasurementRepository
{
    private readonly LiteDatabase _database;

    private ILiteCollection<Measurement> Measurements => _database.GetCollection<Measurement>("measurements");

    public LocalMeasurementRepository()
    {
        var mapper = new BsonMapper();
        mapper.Entity<Measurement>()
            .Id(m => m.LocalId, autoId: false)
            .Ignore(m => m.Recording);

        // Shared mode opens the file per operation, so another instance of the app on the same
        // folder (a restart within the process) can use it too.
        _database = new LiteDatabase(new ConnectionString
        {
            Filename = Path.Combine(FileSystem.AppDataDirectory, "measurements.db"),
            Connection = ConnectionType.Shared
        }, mapper);
    }

    public Guid PostMeasurement(Measurement measurement)
    {
        measurement.LocalId ??= Guid.NewGuid();
        Measurements.Insert(measurement);
        return measurement.LocalId.Value;
    }

    public Measurement UpdateMeasurement(Measurement measurement)
    {
        Measurements.Update(measurement);
        return measurement;
    }

    public Measurement? GetMeasurement(Guid id) => Measurements.FindById(id);

    public IList<Measurement> GetMeasurements() => Measurements.FindAll().ToList();
}
