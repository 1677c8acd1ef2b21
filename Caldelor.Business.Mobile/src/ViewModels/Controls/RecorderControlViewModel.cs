/*
 * Records a clip for Duration while showing a live level graph. RecordButton attaches a buffer
 * handler, starts the microphone at a fixed buffer size and starts the AudioRecorder; the
 * recorder's OnRecordingStopped stops the microphone and publishes Recording. Each buffer is
 * A-weighted and reduced to one Leq value, and these are grouped by sample count into averaged
 * blocks for VisualBlockSPLValues. RecordButton does nothing once HasRecording is true, so
 * ResetRecording must run before another take.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Caldelor.Business.Mobile.Settings;
using Caldelor.Audio.Mobile;
using Caldelor.Audio.Mobile.Processing;

namespace Caldelor.Business.Mobile.ViewModels.Controls;

public partial class RecorderControlViewModel: BaseViewModel
{
    private readonly AudioRecorder _audioRecorder;
    private readonly IMicrophone _microphone;
    private readonly ISoundLevelProcessor _soundLevelProcessor;
    private readonly ISettings _settings;
    
    private readonly AWeightedFilter _aWeightedFilter;

    /// <summary>
    /// Shared by the filter and the microphone start so the filter's block length matches the
    /// buffers it receives.
    /// </summary>
    private const int BufferSize = 1024;
    
    private int _sampleIndex = 0;

    public float Duration { get; set; }
    public event EventHandler OnRecordingCompleted;
    
    // Visualization stuff
    public ObservableCollection<float> VisualBlockSPLValues
    {
        get => _visualBlockSPLValues;
        set => SetProperty(ref _visualBlockSPLValues, value);
    }
    public int NumberOfVisualBlocks { get; init; } = 34;
    
    private ObservableCollection<float> _visualBlockSPLValues = new();
    private List<float> _currentVisualBlockSPLValues { get; set; } = new();
    
    [ObservableProperty] 
    private bool _hasRecording = false;

    [ObservableProperty]
    private bool _isRecording = false;

    [ObservableProperty]
    private Recording _recording;

    public RecorderControlViewModel(
        AudioRecorder audioRecorder, IMicrophone microphone, 
        ISoundLevelProcessor soundLevelProcessor, ISettings settings)
    {
        _audioRecorder = audioRecorder;
        _microphone = microphone;
        _soundLevelProcessor = soundLevelProcessor;
        _settings = settings;
        _aWeightedFilter = new AWeightedFilter(BufferSize);
    }

    [RelayCommand]
    public void ResetRecording()
    {
        IsRecording = false;
        HasRecording = false;
        Recording = null;
        _sampleIndex = 0;
        VisualBlockSPLValues = new();
        _currentVisualBlockSPLValues = new();
    }

    [RelayCommand]
    public void RecordButton()
    {
        if (HasRecording) return;
        
        // clear visual blocks
        
        VisualBlockSPLValues.Clear();
        // The leading 0 counts toward NumberOfVisualBlocks, so at most 33 averaged blocks follow
        // it.
        VisualBlockSPLValues.Add(0f);
        _microphone.BufferFilled -= OnMicrophoneBufferFilled;
        _microphone.BufferFilled += OnMicrophoneBufferFilled;

        _audioRecorder.OnRecordingStopped -= OnRecordingStopped;
        _audioRecorder.OnRecordingStopped += OnRecordingStopped;
        
        _microphone.Start(_settings.SampleRate, BufferSize);
        _audioRecorder.Start(_microphone, Duration);
        IsRecording = true;
    }

    /// <summary>
    /// Stops the microphone and detaches the handler, then fetches Recording before raising
    /// completion, so listeners of OnRecordingCompleted see the finished recording.
    /// </summary>
    private void OnRecordingStopped(object sender, EventArgs e)
    {
        _microphone.Stop();
        _microphone.BufferFilled -= OnMicrophoneBufferFilled;
        IsRecording = false;
        HasRecording = true;
        Recording = _audioRecorder.GetRecording();
        OnRecordingCompleted?.Invoke(this, null);
    }
    
    private void OnMicrophoneBufferFilled(object source, float[] buffer)
    {
        // a weighting
        var calibratedBuffer = _aWeightedFilter.Process(buffer);

        var splAverage = (float) _soundLevelProcessor.CalculateLeq(calibratedBuffer, 20e-6, 512, 256);
        
        // Duration 10 with 34 blocks at 48000 Hz gives 10 / 34 * 48000, truncated to 14117
        // samples; a result of 0 would make the modulo below throw DivideByZeroException.
        int samplesPerBlock = (int) (Duration / NumberOfVisualBlocks * _settings.SampleRate);
        
        int sampleIndexInBlock = _sampleIndex % samplesPerBlock;
        int samplesInNextBuffer = (_sampleIndex + buffer.Length) % samplesPerBlock;
        _currentVisualBlockSPLValues.Add(splAverage);
        // The in-block position wrapping round means this buffer crosses a block boundary: at
        // index 13312 with 14117 per block, 14336 mod 14117 is 219, below 13312, so the block
        // closes.
        if ((samplesInNextBuffer < sampleIndexInBlock))
        {
            if (VisualBlockSPLValues.Count < NumberOfVisualBlocks)
            {
                // if this is the final backing value of the block, average it into VisualBlockSPLValues
                VisualBlockSPLValues.Add(_currentVisualBlockSPLValues.Average());
                _currentVisualBlockSPLValues.Clear();
            }
        }

        // Advances by the length actually delivered, so boundary detection holds if a buffer
        // differs from BufferSize.
        _sampleIndex += buffer.Length;
    }
}
