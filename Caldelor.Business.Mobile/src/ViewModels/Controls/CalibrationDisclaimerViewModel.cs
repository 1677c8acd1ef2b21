/*
 * Shows the calibration disclaimer while there is no calibration or its microphone offset is
 * exactly zero. It checks once on construction and again whenever the settings report a change
 * named after the calibration or its offset.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Caldelor.Business.Mobile.Settings;

namespace Caldelor.Business.Mobile.ViewModels.Controls
{
    public partial class CalibrationDisclaimerViewModel : BaseViewModel
    {
        private readonly ISettings _settings;

        [ObservableProperty]
        private bool _isVisible = true;

        public CalibrationDisclaimerViewModel(ISettings settings)
        {
            _settings = settings;
            SetIsVisible();
            _settings.PropertyChanged += (sender, args) =>
            {
                // nameof yields only the last identifier, so the second test matches a change
                // notification named "MicrophoneOffset" raised by the settings object itself.
                if(args.PropertyName == nameof(_settings.CalibrationSettings) || args.PropertyName == nameof(_settings.CalibrationSettings.MicrophoneOffset))
                {
                    SetIsVisible();
                }
            };
        }

        private void SetIsVisible() =>
            IsVisible = _settings.CalibrationSettings == null || _settings.CalibrationSettings.MicrophoneOffset == 0;
    }
}
