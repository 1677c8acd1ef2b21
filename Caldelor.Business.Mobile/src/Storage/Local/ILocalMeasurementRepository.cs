/*
 * Local measurement store keyed by Guid: posting returns an id, updating returns a measurement,
 * and GetMeasurement may return null.
 */
using Caldelor.Business.Mobile.Data.Models;

namespace Caldelor.Business.Mobile.Storage.Local;

public interface ILocalMeasurementRepository
{
    Guid PostMeasurement(Measurement measurement);
    Measurement UpdateMeasurement(Measurement measurement);
    Measurement? GetMeasurement(Guid id);
    IList<Measurement> GetMeasurements();
}
