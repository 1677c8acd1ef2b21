/*
 * Drives the microphone calibration flow: the user chooses whether an SPL meter is available,
 * records the background level, and the result is saved as CalibrationSettings. A measurement runs
 * DoMeasurement, then RecordAsync, which attaches the buffer handler, starts the microphone and
 * awaits a TaskCompletionSource. Each buffer is A-weighted and reduced to one Leq value; these
 * feed both the overall average and a smaller set of averaged visual samples. The handler
 * completes the task once MaxBackgroundMeasurementSampleCount visual samples exist, so the
 * recording length follows from the sample count. OnActivate must run before any measurement, as
 * it sets the sample rate, buffer size and filter.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Caldelor.Business.Mobile.Settings;
using Caldelor.Business.Mobile.Services.Analytics;
using Caldelor.Audio.Mobile;
using Caldelor.Audio.Mobile.Processing;

namespace Caldelor.Business.Mobile.ViewModels.Calibration
{
    public class CalibrationViewModel : BaseViewModel
    {
        private bool _isRecording;
        public bool IsRecording
        {
            get => _isRecording;
            set
            {
                // Start and Redo read IsRecording in their CanExecute, so they are re-queried only
                // when the value actually changes.
                if (SetProperty(ref _isRecording, value))
                {
                    ((RelayCommand)StartMeasurementCommand).NotifyCanExecuteChanged();
                    ((RelayCommand)RedoMeasurementCommand).NotifyCanExecuteChanged();
                }
            }
        }

        private bool _hasRecording;
        public bool HasRecording
        {
            get => _hasRecording;
            set
            {
                if (SetProperty(ref _hasRecording, value))
                {
                    ((RelayCommand)FinishBackgroundMeasurementCommand).NotifyCanExecuteChanged();
                    ((RelayCommand)StartMeasurementCommand).NotifyCanExecuteChanged();
                    ((RelayCommand)FinishCalibrationCommand).NotifyCanExecuteChanged();
                }
            }
        }

        private float? _averageDbMeasurement;
        public float? AverageDbMeasurement
        {
            get => _averageDbMeasurement;
            set => SetProperty(ref _averageDbMeasurement, value);
        }
        
        private float? _calibratedDbMeasurement;
        public float? CalibratedDbMeasurement
        {
            get => _calibratedDbMeasurement;
            set
            {
                if (SetProperty(ref _calibratedDbMeasurement, value))
                {
                    ((RelayCommand)FinishCalibrationCommand).NotifyCanExecuteChanged();
                }
            }
        }
        
        private ObservableCollection<float> _backgroundMeasurementSamples;
        public ObservableCollection<float> BackgroundMeasurementSamples
        {
            get => _backgroundMeasurementSamples;
            set => SetProperty(ref _backgroundMeasurementSamples, value);
        }

        /// <summary>
        /// Recording ends once this many visual samples exist, and it also sets how many buffers
        /// each visual sample averages.
        /// </summary>
        private int _maxBackgroundMeasurementSampleCount = 34;
        public int MaxBackgroundMeasurementSampleCount
        {
            get => _maxBackgroundMeasurementSampleCount;
            set => SetProperty(ref _maxBackgroundMeasurementSampleCount, value);
        }

        /// <summary>
        /// Not a timer: it only enters the buffers-per-visual-sample calculation, so the real
        /// length also depends on integer rounding.
        /// </summary>
        private int _measurementDuration = 10;
        public int MeasurementDuration
        {
            get => _measurementDuration;
            set => SetProperty(ref _measurementDuration, value);
        }

        private bool _hasSPLMeter;
        public bool hasSPLMeter
        {
            get => _hasSPLMeter;
            set
            {
                if (SetProperty(ref _hasSPLMeter, value))
                {
                    ((RelayCommand)FinishCalibrationCommand).NotifyCanExecuteChanged();
                }
            }
        }
        
        private readonly IAnalyticsService _analyticsService;
        private readonly IMicrophone _microphone;
        private readonly ISoundLevelProcessor _soundLevelProcessor;
        private readonly ISettings _settings;
        
        int _sampleRate;
        int _bufferSize;
        
        private AWeightedFilter _aWeightedFilter;
        
        private int _framesPerSecond;

        private TaskCompletionSource _micTaskCompletionSource;

        private Queue<float> _avgDbBuffer = new();
        private Queue<float> _sampleBuffer = new();

        /// <summary>
        /// Buffers can still arrive after the result is set and before the handler is detached;
        /// this flag stops a second SetResult, which would throw InvalidOperationException.
        /// </summary>
        bool _measurementCompleted = false;

        public ICommand BeginCalibrationStepsCommand { get; }
        public event EventHandler BeginCalibrationStepsCompleted;
        public ICommand ContinueCommand { get; }
        public event EventHandler ContinueCommandCompleted;
        public ICommand StartMeasurementCommand { get; }
        public ICommand RedoMeasurementCommand { get; }
        public ICommand FinishBackgroundMeasurementCommand { get; }
        public event EventHandler BackgroundMeasurementFinished;
        public ICommand FinishCalibrationCommand { get; }
        public event EventHandler CalibrationFinished;

        public CalibrationViewModel (
            IAnalyticsService analyticsService, 
            IMicrophone microphone, 
            ISoundLevelProcessor soundLevelProcessor,
            ISettings settings)
        {
            _analyticsService = analyticsService;
            _microphone = microphone;
            _soundLevelProcessor = soundLevelProcessor;
            _settings = settings;
            
            ContinueCommand = new RelayCommand(() =>
            {
                ContinueCommandCompleted?.Invoke(this, null);
            });
            
            BeginCalibrationStepsCommand = new RelayCommand<bool>(DoBeginCalibrationFlow);
            
            FinishBackgroundMeasurementCommand = new RelayCommand(() =>
            {
                BackgroundMeasurementFinished?.Invoke(this, null);
            }, () => HasRecording);
            
            StartMeasurementCommand = new RelayCommand(async () =>
            {
                await DoMeasurement();
            }, () => !HasRecording && !IsRecording);
            
            RedoMeasurementCommand = new RelayCommand(async () =>
                {
                    await DoMeasurement();
                }, () => !IsRecording);

            // Enabled once a recording exists and either a calibrated reading has been entered or
            // the user has no meter, in which case FinishCalibration supplies one.
            FinishCalibrationCommand = new RelayCommand(FinishCalibration, () => HasRecording && (CalibratedDbMeasurement.HasValue || !hasSPLMeter));
        }

        public override void OnActivate()
        {
            base.OnActivate ();
            _sampleRate = _settings.SampleRate;
            _bufferSize = _settings.BufferSize;
            // Integer division: a sample rate of 48000 with buffer size 1024 gives 46 buffers per
            // second, the fraction dropped; a buffer size of 0 throws here.
            _framesPerSecond = _sampleRate / _bufferSize;
            _aWeightedFilter = new AWeightedFilter(_bufferSize);
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate ();
            // Only an active recording needs stopping; the buffer handler is detached so no later
            // microphone user's buffers complete the abandoned measurement, and the flags go
            // through their properties so the commands are re-queried.
            if (_isRecording)
            {
                _avgDbBuffer.Clear();
                _sampleBuffer.Clear();
                _microphone.BufferFilled -= OnMicrophoneBufferFilled;
                _microphone.Stop();
                IsRecording = false;
                HasRecording = false;
                _measurementCompleted = false;
            }
        }
        
        private void DoBeginCalibrationFlow (bool hasSPLMeter)
        {
            // The parameter shadows the property, so this is needed to assign the property and
            // re-query FinishCalibrationCommand.
            this.hasSPLMeter = hasSPLMeter;
            BeginCalibrationStepsCompleted?.Invoke(this, null);
        }
        
        /// <summary>
        /// Clears flags and readings but leaves BackgroundMeasurementSamples and the microphone as
        /// they are.
        /// </summary>
        public void Reset()
        {
            HasRecording = false;
            IsRecording = false;
            AverageDbMeasurement = null;
            CalibratedDbMeasurement = null;
        }

        private async Task DoMeasurement()
        {
            // HasRecording goes false first so Start and Finish disable and Redo stays off while
            // IsRecording is true.
            HasRecording = false;
            IsRecording = true;
            await RecordAsync();
            HasRecording = true;
            IsRecording = false;
        }

        private async Task RecordAsync()
        {
            BackgroundMeasurementSamples = new ObservableCollection<float>();
            _avgDbBuffer.Clear();
            _sampleBuffer.Clear();
            _measurementCompleted = false;

            // Removing before adding keeps exactly one subscription even if an earlier run left
            // the handler attached.
            _microphone.BufferFilled -= OnMicrophoneBufferFilled;
            _microphone.BufferFilled += OnMicrophoneBufferFilled;
            await StartRecordAsync();
            _microphone.BufferFilled -= OnMicrophoneBufferFilled;
            _microphone.Stop();
            // Averages every per-buffer Leq from the whole run, not the coarser visual samples.
            AverageDbMeasurement = _avgDbBuffer.Average();
        }

        private Task StartRecordAsync()
        {
            // A fresh source per recording, since a completed one cannot be reused.
            _micTaskCompletionSource = new TaskCompletionSource();
            _microphone.Start(_sampleRate, _bufferSize);
            return _micTaskCompletionSource.Task;
        }
        
        private void OnMicrophoneBufferFilled(object source, float[] buffer)
        {
            var calibratedBuffer = _aWeightedFilter.Process(buffer);
            // Uses 20e-6 as the reference, the standard 20 micropascal SPL reference pressure.
            var dbSPL = (float)_soundLevelProcessor.CalculateLeq(calibratedBuffer, 20e-6, 512, 256);
            
            // this is for computing the average throughout the whole measurement, the graphs will only show very few backing values (i.e. 34)
            _avgDbBuffer.Enqueue(dbSPL);
            
			// gather samples to visualize later
            _sampleBuffer.Enqueue(dbSPL);
            
            // At 46 buffers per second and 10 seconds with 34 samples, 460 / 34 gives 13; the
            // check is strictly greater, so a sample is added every 14 buffers and 34 samples take
            // 476 buffers, about 10.3 seconds.
            int visualSampleAverage = _framesPerSecond * MeasurementDuration / MaxBackgroundMeasurementSampleCount;
            if (_sampleBuffer.Count > visualSampleAverage)
            {
                BackgroundMeasurementSamples.Add(_sampleBuffer.Average());
                _sampleBuffer.Clear();
            }
            
            // Uses >= so completion still fires even if the count passes the maximum in one step.
            if (BackgroundMeasurementSamples.Count >= MaxBackgroundMeasurementSampleCount && !_measurementCompleted)
            {
                _micTaskCompletionSource.SetResult();
                _measurementCompleted = true;
            }
        }

        private void FinishCalibration()
        {
            // Recorded as soon as finishing is triggered, before it is known whether settings get
            // saved.
            _analyticsService.SetUserProperty(UserProperties.HasCompletedCalibration, "1");
            
            if (!hasSPLMeter)
            {
                // Without a meter the true level is taken to be 40, so the offset becomes 40 minus
                // the measured average.
                CalibratedDbMeasurement = 40;
            }
            
            // Settings are replaced only when both readings exist; otherwise the event and
            // analytics still fire with no new calibration.
            if (AverageDbMeasurement.HasValue && CalibratedDbMeasurement.HasValue)
            {
                _settings.CalibrationSettings = new CalibrationSettings
                {
                    UncalibratedMeasurement = AverageDbMeasurement.Value,
                    CalibratedMeasurement = CalibratedDbMeasurement.Value
                };
            }
            
            _analyticsService.TrackEvent(new Events.CalibrationCompletedEvent());
            CalibrationFinished?.Invoke(this, null);
        }
    }
}
