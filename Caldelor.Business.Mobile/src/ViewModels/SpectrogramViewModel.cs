/*
 * Shows a live spectrogram of the microphone. While the page is active, each filled microphone
 * buffer is gain-corrected by the calibration offset and A-weighted. The STFT processor then turns
 * it into power values, which become (frequency, dB) points published through SpectrogramData.
 * Settings are read in the constructor and again on every activation, so changes take effect the
 * next time the page opens.
 */
using Caldelor.Audio.Mobile;
using Caldelor.Audio.Mobile.Processing;
using Caldelor.Business.Mobile.Enums;
using Caldelor.Business.Mobile.Settings;
using Caldelor.Applications.Valtebex.Audio.Processing;

namespace Caldelor.Business.Mobile.ViewModels
{
    public class SpectrogramViewModel : BaseViewModel
    {
        private readonly ISettings _settings;
        private readonly IMicrophone _microphone;
        private readonly ISTFTProcessor _stftProcessor;

        private int _bufferSize;
        private AWeightedFilter? _aWeightedFilter;

        private System.Drawing.PointF[] _spectrogramData;
        public System.Drawing.PointF[] SpectrogramData
        {
            get => _spectrogramData;
            set
            {
                SetProperty(ref _spectrogramData, value);
            }
        }

        private int _sampleRate;
        private int _frequencyBins;
        private int _interval;
        private ColorMap _colorMap;
        public float Seconds
        {
            get => 5f;
        }
        public int SampleRate
        {
            get => _sampleRate;
            set
            {
                SetProperty(ref _sampleRate, value);
            }
        }
        public int FrequencyBins
        {
            get => _frequencyBins;
            set
            {
                SetProperty(ref _frequencyBins, value);
            }
        }
        public int Interval
        {
            get => _interval;
            set
            {
                SetProperty(ref _interval, value);
            }
        }
        public ColorMap ColorMap
        {
            get => _colorMap;
            set
            {
                SetProperty(ref _colorMap, value);
            }
        }

        private double _gainCorrection = 1.0f;

        public SpectrogramViewModel(ISettings settings, IMicrophone microphone, ISTFTProcessor stftProcessor)
        {
            _settings = settings;
            _microphone = microphone;
            _stftProcessor = stftProcessor;

            InitializeAudioProcessing();
        }

        public override void OnActivate()
        {
            InitializeAudioProcessing();

            _microphone.BufferFilled += OnMicrophoneBufferFilled;
            _microphone.Start(SampleRate, _bufferSize);
        }

        private void InitializeAudioProcessing()
        {
            ColorMap = _settings.ColorMap;
            SampleRate = _settings.SampleRate;
            FrequencyBins = _settings.FrequencyBinCount;
            // Samples per buffer come from the rate and the desired FFT interval, truncated by the
            // cast. For example, 48000 × 0.1 gives 4800. Interval exposes this same sample count.
            _bufferSize = (int)(SampleRate * _settings.DesiredFFTTimeInterval);
            Interval = _bufferSize;

            // With no calibration the offset is 0, which is passed as the dB value to convert into
            // a linear gain factor.
            _gainCorrection = AudioUtilities.DBOffsetToGain(_settings.CalibrationSettings?.MicrophoneOffset ?? 0);
            // A new filter is built on each activation so that its size matches the buffers the
            // microphone will deliver.
            _aWeightedFilter = new AWeightedFilter(_bufferSize);
        }

        public override void OnDeactivate()
        {
            // Unsubscribes before stopping so that no further buffers reach the handler.
            _microphone.BufferFilled -= OnMicrophoneBufferFilled;
            _microphone.Stop();
        }

        /// <summary>
        /// Runs once per filled microphone buffer, replacing the whole published array each time.
        /// </summary>
        private void OnMicrophoneBufferFilled(object? source, float[] buffer)
        {
            buffer = AudioUtilities.ApplyGain(buffer, _gainCorrection);
            buffer = _aWeightedFilter.Process(buffer);

            var spectrogram = _stftProcessor.CalculateSpectrogram(buffer);
            var spectrogramData = new System.Drawing.PointF[spectrogram.Length];

            for (var i = 0; i < spectrogram.Length; i++)
            {
                // X is the bin index times the bin spacing SampleRate / WindowSize; with 48000 and
                // 960, bin 10 maps to 500. Y is the bin's power in dB.
                spectrogramData[i] = new System.Drawing.PointF((float)(i * (SampleRate / _stftProcessor.WindowSize)), (float)AudioUtilities.PowerToDB(spectrogram[i]));
            }

            SpectrogramData = spectrogramData;
        }
    }
}
