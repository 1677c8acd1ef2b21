/*
 * Uploads locally saved measurements in the background. AddPendingMeasurement queues a local id in
 * the sync store. SyncPendingMeasurements walks that queue, uploading each measurement and then
 * its recording through MeasurementService. An id leaves the queue only after both steps succeed;
 * on failure it stays for the next pass. Initialize starts a pass immediately and also starts a
 * timer that fires at once and then every two minutes, so passes can overlap.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caldelor.Business.Mobile.Data.Models;
using Caldelor.Business.Mobile.Services.Analytics;
using static Caldelor.Business.Mobile.Services.Analytics.Events;
using Caldelor.Business.Mobile.Services.Messages.DebugMessaging;
using Caldelor.Business.Mobile.Storage.Local;
namespace Caldelor.Business.Mobile.Services.Measurements
{
    public class MeasurementSyncService : IMeasurementSyncService
    {
        private readonly MeasurementService _measurementService;

        private readonly IAnalyticsService _analyticsService;

        private readonly ILocalMeasurementRepository _localMeasurementRepository;

        private readonly IMeasurementSyncStore _measurementSyncStore;

        /// <summary>
        /// Kept in a field so the timer stays referenced; an unreferenced System.Threading.Timer
        /// can be collected and stop firing.
        /// </summary>
        private Timer _syncTimer;

        /// <summary>
        /// Used as a concurrent set of ids being synced; the byte value carries no meaning.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, byte> _syncingMeasurements = new ConcurrentDictionary<Guid, byte>();

        public MeasurementSyncService(MeasurementService measurementService, IAnalyticsService analyticsService, ILocalMeasurementRepository localMeasurementRepository, IMeasurementSyncStore measurementSyncStore)
        {
            _measurementService = measurementService;
            _analyticsService = analyticsService;
            _localMeasurementRepository = localMeasurementRepository;
            _measurementSyncStore = measurementSyncStore;
        }

        public void Initialize()
        {
            // Not awaited, so this pass continues in the background. The timer's first tick starts
            // another pass at the same moment.
            SyncPendingMeasurements();
            InitializeSyncTimer();
        }

        private void InitializeSyncTimer()
        {
            // The async lambda is fire-and-forget for the timer, so a slow pass may still be
            // running when the next tick starts one.
            _syncTimer = new Timer(async delegate
            {
                await SyncPendingMeasurements();
            }, null, TimeSpan.Zero, TimeSpan.FromMinutes(2.0));
        }

        public void AddPendingMeasurement(Measurement measurement)
        {
            Guid? localId = measurement.LocalId;
            // Rejects both a missing id and Guid.Empty.
            if (!localId.HasValue || localId == Guid.Empty)
            {
                throw new ArgumentException("Measurement must have a been locally stored");
            }
            _measurementSyncStore.AddPendingMeasurement(localId.Value);
        }

        public async Task SyncPendingMeasurements()
        {
            foreach (Guid localId in _measurementSyncStore.GetLocalIds())
            {
                // The in-progress set keeps overlapping passes from uploading the same id at the
                // same time; claiming an id is atomic across threads.
                if (_syncingMeasurements.TryAdd(localId, 0))
                {
                    try
                    {
                        Measurement measurement = _localMeasurementRepository.GetMeasurement(localId);
                        // A measurement that already has a cloud id was uploaded on an earlier pass.
                        if (!measurement.CloudId.HasValue)
                        {
                            // Upload sets CloudId on this same object, so the check below sees it
                            // straight after a successful upload.
                            await _measurementService.Upload(measurement);
                            _analyticsService.TrackEvent(new MeasurementUploadedEvent("measurement_sync_service"));
                        }
                        // The recording is uploaded only once a cloud id exists; if it fails, the
                        // id stays queued and only the recording is tried again on the next pass.
                        if (measurement.CloudId.HasValue)
                        {
                            await _measurementService.UploadRecording(measurement);
                            _analyticsService.TrackEvent(new RecordingUploadedEvent("measurement_sync_service"));
                        }
                        // Reached only when every step above succeeded. An exception skips this
                        // line and leaves the id queued.
                        _measurementSyncStore.RemovePendingMeasurement(localId);
                        continue;
                    }
                    catch (Exception ex)
                    {
                        // The failure is only reported as a debug message and the loop moves to
                        // the next id.
                        DebugMessagingService.ShowDebugMessage("Exception in the " + GetType().Name + " service. " + ex.Message);
                        continue;
                    }
                    finally
                    {
                        // Runs on success and on failure alike, releasing the claim so a later
                        // pass can retry the id.
                        _syncingMeasurements.TryRemove(localId, out _);
                    }
                }
            }
        }
    }
}
