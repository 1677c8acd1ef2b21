/*
 * Presents the stored calibration readings and offset for display. OnActivate copies the current
 * CalibrationSettings into bindable properties and then subscribes to the settings'
 * PropertyChanged, so later replacements of CalibrationSettings refresh the view; OnDeactivate
 * unsubscribes. Changes to any other settings property are ignored. StartCalibrationCommand does
 * no work itself and only raises StartCalibrationCommandCompleted for a listener to act on.
 */
using System.ComponentModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Caldelor.Business.Mobile.Settings;

namespace Caldelor.Business.Mobile.ViewModels.Calibration;

public class CalibrationOverviewViewModel: BaseViewModel
{
    public ICommand StartCalibrationCommand { get; }
    private readonly ISettings _settings;
    
    private bool _hasCalibration;
    public bool HasCalibration
    {
        get => _hasCalibration;
        set => SetProperty(ref _hasCalibration, value);
    }
    private float _uncalibratedMeasurement;
    public float UncalibratedMeasurement
    {
        get => _uncalibratedMeasurement;
        private set => SetProperty(ref _uncalibratedMeasurement, value);
    }

    private float _calibratedMeasurement;
    public float CalibratedMeasurement
    {
        get => _calibratedMeasurement;
        private set => SetProperty(ref _calibratedMeasurement, value);
    }

    private float _microphoneOffset;
    public float MicrophoneOffset
    {
        get => _microphoneOffset;
        private set => SetProperty(ref _microphoneOffset, value);
    }

    public event EventHandler StartCalibrationCommandCompleted;
    
    public CalibrationOverviewViewModel(ISettings settings)
    {
        _settings = settings;

        StartCalibrationCommand = new RelayCommand(() =>
        {
            // Raised with null event args, so handlers must not read them.
            StartCalibrationCommandCompleted?.Invoke(this, null);
        });
    }

    public override void OnActivate()
    {
        base.OnActivate();
        HandleNewSettings(_settings.CalibrationSettings);
        // Values are read before subscribing, so the view shows the current state even if settings
        // never change while active.
        _settings.PropertyChanged += HandlePropertyChanged;
    }

    public override void OnDeactivate()
    {
        base.OnDeactivate();
        // Without this the settings object would keep calling into, and keep reachable, a view
        // model that is no longer shown.
        _settings.PropertyChanged -= HandlePropertyChanged;
    }

    private void HandlePropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(ISettings.CalibrationSettings))
        {
            HandleNewSettings(_settings.CalibrationSettings);
        }
    }

    /// <summary>
    /// When settings are null only HasCalibration turns false; the three measurement properties
    /// keep whatever values they last held.
    /// </summary>
    private void HandleNewSettings(CalibrationSettings? calibrationSettings)
    {
        HasCalibration = calibrationSettings != null;
        if (HasCalibration)
        {
            UncalibratedMeasurement = calibrationSettings!.UncalibratedMeasurement;
            CalibratedMeasurement = calibrationSettings.CalibratedMeasurement;
            MicrophoneOffset = calibrationSettings.MicrophoneOffset;
        }
    }
}
