/*
 * Records a measurement from the microphone, derives A-weighted sound levels from it, attaches a
 * location fix, and saves it, with an optional upload. StartMeasurement subscribes to the
 * recorder's stop event and then starts the microphone and the recorder. When the recorder reports
 * that it has stopped, StopMeasurement shuts down both and removes the handler. SaveMeasurement
 * reads the recorder's current recording, so it is meant to run after a recording has finished.
 * UploadMeasurement works on the last saved measurement and first saves one if none exists.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Caldelor.Audio.Mobile;
using Caldelor.Business.Mobile.Data.Models;
using Caldelor.Business.Mobile.Services.DeviceInfo;
using Caldelor.Audio.Mobile.Processing;
using Caldelor.Business.Mobile.Services.Measurements;
using Caldelor.Business.Mobile.Settings;
using Caldelor.Business.Mobile.Services.Location;

namespace Caldelor.Business.Mobile.ViewModels
{
    public class MeasurementViewModel : BaseViewModel
    {
        /// <summary>
        /// Passed to the recorder each time a measurement starts, so a new value only affects the
        /// next recording.
        /// </summary>
        private int _measurementDuration = 6;
        private readonly ISettings _settings;
        private readonly IMicrophone _microphone;
        private readonly AudioRecorder _audioRecorder;
        private readonly MeasurementService _measurementService;
        private readonly ISoundLevelProcessor _soundLevelProcessor;
        private readonly IDeviceInfoService _deviceInfoService;
        /// <summary>
        /// Built once from the buffer size in the settings at construction, so a later change to
        /// that setting does not resize it.
        /// </summary>
        private readonly AWeightedFilter _aWeightedFilter;
        private readonly ILocationService _locationService;
        /// <summary>
        /// Taken just after the recorder starts and stored as the measurement's start time when
        /// saving.
        /// </summary>
        private DateTime _startTimestampUTC;

        private Measurement? _savedMeasurement;

        /// <summary>
        /// The last saved (and possibly uploaded) measurement, whose acoustics the page shows.
        /// </summary>
        public Measurement? SavedMeasurement => _savedMeasurement;

        // UI Bindable Properties
        public bool IsRecording => _audioRecorder.IsRecording;
        public bool HasRecording => _audioRecorder.HasRecording;
        public int MeasurementDuration
        {
            get => _measurementDuration;
            set
            {
                SetProperty(ref _measurementDuration, value);
            }
        }

        // Commands
        public ICommand StartMeasurementCommand { get; }
        public ICommand RedoMeasurementCommand { get; }
        public ICommand SaveMeasurementCommand { get; }
        public ICommand UploadMeasurementCommand { get; }

        public MeasurementViewModel(ISettings settings, IMicrophone microphone, AudioRecorder audioRecorder, MeasurementService measurementService, ISoundLevelProcessor soundLevelProcessor, IDeviceInfoService deviceInfoService, ILocationService locationService)
        {
            _settings = settings;
            _microphone = microphone;
            _audioRecorder = audioRecorder;
            _measurementService = measurementService;

            _soundLevelProcessor = soundLevelProcessor;
            _deviceInfoService = deviceInfoService;
            _aWeightedFilter = new AWeightedFilter(_settings.BufferSize);
            _locationService = locationService;

            // Start is enabled only with no recording present and none running, while Redo ignores
            // any existing recording and only blocks while recording.
            StartMeasurementCommand = new RelayCommand(StartMeasurement, () => !HasRecording && !IsRecording);
            RedoMeasurementCommand = new RelayCommand(StartMeasurement, () => !IsRecording);
            SaveMeasurementCommand = new RelayCommand(async () => await SaveMeasurement());
            UploadMeasurementCommand = new RelayCommand(async () => await UploadMeasurement());
        }

        /// <summary>
        /// An active recording is stopped first, which also removes the stop handler, so the
        /// subscription below does not stack a second handler on a restart.
        /// </summary>
        public void StartMeasurement()
        {
            if (_audioRecorder.IsRecording)
            {
                StopMeasurement();
            }

            _audioRecorder.OnRecordingStopped += OnAudioRecorderStopped;

            // The microphone is started before the recorder because the recorder is handed the
            // microphone as its source.
            _microphone.Start(_settings.SampleRate, _settings.BufferSize);
            _audioRecorder.Start(_microphone, _measurementDuration);
            _startTimestampUTC = DateTime.UtcNow;
            NotifyRecordingStateChanged();
        }

        /// <summary>
        /// Reached from the recorder's stop event, from a restart and from page deactivation.
        /// Removing a handler that is not subscribed is a no-op for C# events.
        /// </summary>
        public void StopMeasurement()
        {
            _audioRecorder.Stop();
            _microphone.Stop();

            _audioRecorder.OnRecordingStopped -= OnAudioRecorderStopped;
            NotifyRecordingStateChanged();
        }

        /// <summary>
        /// Runs when the recorder finishes by itself, so the microphone is released without any
        /// user action.
        /// </summary>
        private void OnAudioRecorderStopped(object? sender, EventArgs e)
        {
            StopMeasurement();
        }

        private void NotifyRecordingStateChanged()
        {
            OnPropertyChanged(nameof(IsRecording));
            OnPropertyChanged(nameof(HasRecording));
        }

        /// <summary>
        /// Pipeline: A-weight the samples, then compute LAeq against 2e-05 Pa, the usual
        /// sound-pressure reference. Slow (1 s) and fast (0.125 s) running levels supply the max
        /// and min values. LINQ Max and Min throw if a running series is empty.
        /// </summary>
        public async Task SaveMeasurement()
        {
            var recording = _audioRecorder.GetRecording().Data;

            var aWeightedData = _aWeightedFilter.Process(recording);
            var laeq = _soundLevelProcessor.CalculateLeq(aWeightedData, 2e-05, 512, 256);
            var slowRunningLeqValues = _soundLevelProcessor.GetRunningTimeWeightedLeq(aWeightedData, _audioRecorder.RecordingSampleRate, 1);
            var fastRunningLeqValues = _soundLevelProcessor.GetRunningTimeWeightedLeq(aWeightedData, _audioRecorder.RecordingSampleRate, 0.125);

            // Location lookup runs for a fixed 10000 ms before it is stopped and awaited, so every
            // save takes at least ten seconds.
            Task<Coordinates> locationGetter = _locationService.GetLocationAsync(null, 3);
            await Task.Delay(10000);
            _locationService.StopDeterminingLocation();

            var coordinates = await locationGetter;

            var measurement = new Measurement
            {
                Name = "Measurement",
                Duration = _audioRecorder.RecordingDuration,
                Recording = _audioRecorder.GetRecording(),
                StartTimestampUTC = _startTimestampUTC,
                MicrophoneCalibrationOffset = _settings.CalibrationSettings?.MicrophoneOffset ?? 0,
                Acoustics = new Acoustics
                {
                    LAeq = laeq,
                    LASmax = slowRunningLeqValues.Max(),
                    LASmin = slowRunningLeqValues.Min(),
                    LAFmax = fastRunningLeqValues.Max(),
                    LAFmin = fastRunningLeqValues.Min(),
                },
                Coordinates = coordinates
            };

            // The service's returned measurement replaces the held one, so later uploads use what
            // was actually stored.
            _savedMeasurement = await _measurementService.Save(measurement);
            OnPropertyChanged(nameof(SavedMeasurement));
        }

        /// <summary>
        /// The measurement record is uploaded first and its returned copy is passed on to the
        /// recording upload.
        /// </summary>
        public async Task UploadMeasurement()
        {
            if (_savedMeasurement == null)
            {
                await SaveMeasurement();
            }
            _savedMeasurement = await _measurementService.Upload(_savedMeasurement);
            await _measurementService.UploadRecording(_savedMeasurement);
            OnPropertyChanged(nameof(SavedMeasurement));

            Console.WriteLine($"{_savedMeasurement.LocalId} {_savedMeasurement.CloudId}");
        }

        /// <summary>
        /// Leaving the page stops any recording and releases the microphone.
        /// </summary>
        public override void OnDeactivate()
        {
            StopMeasurement();
        }
    }
}
