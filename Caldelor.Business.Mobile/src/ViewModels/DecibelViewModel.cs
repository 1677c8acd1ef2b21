/*
 * Shows a live sound level from the microphone. Activation reads the settings to size the buffers
 * and set the gain, then subscribes to the microphone and starts it. Each filled buffer is
 * gain-corrected, A-weighted and reduced to one level, which updates DbLevel. Deactivation stops
 * the microphone and unsubscribes.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Caldelor.Audio.Mobile;
using Caldelor.Audio.Mobile.Processing;
using Caldelor.Business.Mobile.Settings;

namespace Caldelor.Business.Mobile.ViewModels;

public class DecibelViewModel : BaseViewModel
{
    private readonly IMicrophone _microphone;
    private readonly ISoundLevelProcessor _soundLevelProcessor;
    private readonly ISettings _settings;

    private AWeightedFilter _aWeightedFilter;
    private double _gainCorrection;
    private int _bufferSize, _sampleRate;
    private double _dbLevel;

    public ICommand StartCalibrationCommand { get; }
    public event EventHandler StartCalibrationCommandCompleted;

    public double DbLevel
    {
        get => _dbLevel;
        set => SetProperty(ref _dbLevel, value);
    }

    public DecibelViewModel(IMicrophone microphone, ISoundLevelProcessor soundLevelProcessor, ISettings settings)
    {
        _microphone = microphone;
        _soundLevelProcessor = soundLevelProcessor;
        _settings = settings;

        StartCalibrationCommand = new RelayCommand(() => StartCalibrationCommandCompleted?.Invoke(this, null));
    }

    private void OnMicrophoneBufferFilled(object source, float[] buffer)
    {
        buffer = AudioUtilities.ApplyGain(buffer, _gainCorrection);
        buffer = _aWeightedFilter.Process(buffer);

        DbLevel = _soundLevelProcessor.CalculateLeq(buffer, 2E-5);
    }

    private void InitializeAudioProcessing()
    {
        _sampleRate = _settings.SampleRate;
        // Buffer length in samples is the sample rate times the update-rate value, truncated; for
        // example, 48000 and 0.25 give 12000.
        _bufferSize = (int) (_sampleRate * _settings.UpdateRate.ToValue());
        // Missing calibration settings fall back to an offset of 0.
        _gainCorrection = AudioUtilities.DBOffsetToGain(_settings.CalibrationSettings?.MicrophoneOffset ?? 0);
        _aWeightedFilter = new AWeightedFilter(_bufferSize);
    }
    
    public override void OnActivate()
    {
        // Settings are reread on every activation, so the filter is rebuilt for the current buffer
        // size before any buffer arrives.
        InitializeAudioProcessing();

        // The handler is attached before Start so it is in place when buffers begin.
        _microphone.BufferFilled += OnMicrophoneBufferFilled;
        _microphone.Start(_sampleRate, _bufferSize);
    }

    public override void OnDeactivate()
    {
        _microphone.Stop();
        _microphone.BufferFilled -= OnMicrophoneBufferFilled;
    }
}
