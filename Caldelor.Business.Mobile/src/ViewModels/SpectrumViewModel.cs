/*
 * Shows a live frequency spectrum of the microphone. It uses the same per-buffer chain of
 * calibration gain, A-weighting and STFT, and publishes the result as (frequency, dB) points
 * through SpectrumData. The frequency scale, sample rate, bin count and buffer size are re-read
 * from the settings on every activation.
 */
using System.Drawing;
using System.Numerics;
using Caldelor.Audio.Mobile;
using Caldelor.Audio.Mobile.Processing;
using Caldelor.Business.Mobile.Enums;
using Caldelor.Business.Mobile.Settings;
using Caldelor.Applications.Valtebex.Audio.Processing;

namespace Caldelor.Business.Mobile.ViewModels
{
	public class SpectrumViewModel : BaseViewModel
	{
		private readonly ISettings _settings;
		private readonly IMicrophone _microphone;
		private readonly ISTFTProcessor _stftProcessor;

		private int _bufferSize;
		private double _gainCorrection = 1.0f;

		private AWeightedFilter? _aWeightedFilter;

		private PointF[] _spectrumData;
		public PointF[] SpectrumData
		{
			get => _spectrumData;
			set
			{
				SetProperty(ref _spectrumData, value);
			}
		}
		private FrequencyScale _frequencyScaleType;
		public FrequencyScale FrequencyScaleType
		{
			get => _frequencyScaleType;
			set
			{
				SetProperty(ref _frequencyScaleType, value);
			}
		}

		private int _sampleRate;
		private int _frequencyBins;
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

		public SpectrumViewModel(ISettings settings, IMicrophone microphone, ISTFTProcessor stftProcessor)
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
			FrequencyScaleType = _settings.FrequencyScale;
			SampleRate = _settings.SampleRate;
			FrequencyBins = _settings.FrequencyBinCount;

			// Buffer length in samples is sample rate × desired FFT interval, truncated. It also
			// sizes the A-weighting filter, so each microphone buffer fits it.
			_bufferSize = (int)(SampleRate * _settings.DesiredFFTTimeInterval);
			_gainCorrection = AudioUtilities.DBOffsetToGain(_settings.CalibrationSettings?.MicrophoneOffset ?? 0);
			_aWeightedFilter = new AWeightedFilter(_bufferSize);
		}

		public override void OnDeactivate()
		{
			_microphone.Stop();
			_microphone.BufferFilled -= OnMicrophoneBufferFilled;
		}

		/// <summary>
		/// Each call processes one buffer and replaces SpectrumData with a new array, which raises
		/// the change notification.
		/// </summary>
		private void OnMicrophoneBufferFilled(object? source, float[] buffer)
		{
			buffer = AudioUtilities.ApplyGain(buffer, _gainCorrection);
			buffer = _aWeightedFilter.Process(buffer);

			var spectrogram = _stftProcessor.CalculateSpectrogram(buffer);
			var spectrumData = new System.Drawing.PointF[spectrogram.Length];

            for (var i = 0; i < spectrogram.Length; i++)
            {
				// The bin spacing uses the rate reported by the microphone rather than the
				// SampleRate property read from settings.
				spectrumData[i] = new PointF((float)(i * (_microphone.SampleRate / _stftProcessor.WindowSize)), (float)AudioUtilities.PowerToDB(spectrogram[i]));
			}
			SpectrumData = spectrumData;
		}
	}
}
