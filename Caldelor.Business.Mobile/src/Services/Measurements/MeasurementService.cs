/*
 * Moves a measurement through local and cloud storage. Save writes it to the local repository and
 * stores its audio as a WAV file named after the new local id. Upload validates it, posts it to
 * the cloud and writes the returned cloud id back locally. UploadRecording then sends the stored
 * WAV to that cloud measurement. Because the local id links the record to its audio file, the
 * calls must run in this order.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Threading.Tasks;
using Caldelor.Business.Mobile.Data.Models;
using Caldelor.Business.Mobile.Storage.Cloud.Repositories;
using Caldelor.Business.Mobile.Storage.Local;
namespace Caldelor.Business.Mobile.Services.Measurements
{
    public class MeasurementService
    {
        private readonly IAudioStorage _audioStorage;

        private readonly ILocalMeasurementRepository _localMeasurementRepository;

        private readonly CloudMeasurementRepository _cloudMeasurementRepository;

        public MeasurementService(IAudioStorage audioStorage, ILocalMeasurementRepository localMeasurementRepository, CloudMeasurementRepository cloudMeasurementRepository)
        {
            _audioStorage = audioStorage;
            _localMeasurementRepository = localMeasurementRepository;
            _cloudMeasurementRepository = cloudMeasurementRepository;
        }

        public async Task<Measurement> Save(Measurement measurement)
        {
            if (measurement.Recording == null)
            {
                throw new ArgumentException("Measurement must have a recording");
            }
            // The local record is written before the audio. If StoreWav throws, the exception
            // propagates and the record already exists without its WAV.
            Guid id = _localMeasurementRepository.PostMeasurement(measurement);
            measurement.LocalId = id;
            await _audioStorage.StoreWav(measurement.Recording.Data, measurement.Recording.SampleRate, id.ToString());
            return measurement;
        }

        public async Task<Measurement> Upload(Measurement measurement)
        {
            // validateAllProperties makes every validation attribute count, not only Required. Any
            // failure throws ValidationException before anything is sent.
            Validator.ValidateObject(measurement, new ValidationContext(measurement), 
                    validateAllProperties: true);
            Measurement uploadedMeasurement = await _cloudMeasurementRepository.PostMeasurementAsync(measurement);
            // Only the cloud id is taken from the server's copy. Saving it locally lets later sync
            // passes see the measurement as already uploaded.
            measurement.CloudId = uploadedMeasurement.CloudId;
            _localMeasurementRepository.UpdateMeasurement(measurement);
            return measurement;
        }

        public async Task UploadRecording(Measurement measurement)
        {
            if (!measurement.LocalId.HasValue)
            {
                throw new ArgumentException("Measurement must be stored locally");
            }
            if (!measurement.CloudId.HasValue)
            {
                throw new ArgumentException("Measurement must be uploaded to cloud before a recording can be added");
            }
            // The file is looked up by the same local id string that Save used as its name.
            Stream wavStream = _audioStorage.GetWavStream(measurement.LocalId.Value.ToString());
            await _cloudMeasurementRepository.PostRecordingAsync(measurement.CloudId.Value, wavStream);
        }
    }
}
