/*
 * Two-way bridge between the settings page and the settings store. Each property setter raises
 * change notification and writes the value through to the store, while during activation the
 * store's change events copy new values back into the properties. The constructor loads the
 * current values. The commands raise events for the page to open calibration or a URL, or reset
 * the store.
 */
using System.ComponentModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Caldelor.Business.Mobile.Enums;
using Caldelor.Business.Mobile.Settings;

namespace Caldelor.Business.Mobile.ViewModels;

public class SettingsViewModel : BaseViewModel
{
    private const string PrivacyPolicyUrl = "https://www.soundapp.example/data-management";

    private readonly ISettings _settings;
    private UpdateRate _updateRate;
    private FrequencyScale _frequencyScale;
    private ColorMap _colorMap;

    public UpdateRate UpdateRate
    {
        get => _updateRate;
        set
        {
            // SetProperty notifies only when the value changes, but the next line writes to the
            // store every time, including when the handler or GetInitialValues copies a value from
            // it.
            SetProperty(ref _updateRate, value);
            _settings.UpdateRate = value;
        }
    }

    public FrequencyScale FrequencyScale
    {
        get => _frequencyScale;
        set
        {
            SetProperty(ref _frequencyScale, value);
            _settings.FrequencyScale = value;
        }
    }

    public ColorMap ColorMap
    {
        get => _colorMap;
        set
        {
            SetProperty(ref _colorMap, value);
            _settings.ColorMap = value;
        }
    }

    public ICommand OpenCalibrationCommand { get; }
    public event EventHandler OnOpenCalibrationCommandCompleted;
    
    public ICommand OpenPrivacyPolicyCommand { get; }

    public event EventHandler<string> OnOpenUrl;

    public ICommand ResetSettingsCommand { get; }

    public SettingsViewModel(ISettings settings)
    {
        _settings = settings;

        // Runs before the commands are created and writes each current value straight back to the
        // store.
        GetInitialValues();

        OpenCalibrationCommand = new RelayCommand(() => OnOpenCalibrationCommandCompleted?.Invoke(this, null));

        OpenPrivacyPolicyCommand = new RelayCommand(() => OnOpenUrl?.Invoke(this, SettingsViewModel.PrivacyPolicyUrl));

        ResetSettingsCommand = new RelayCommand(DoResetSettings);
    }

    public override void OnActivate()
    {
        base.OnActivate();
        // Store changes, such as those from a reset, reach these properties only while the page is
        // active.
        _settings.PropertyChanged += HandlePropertyChanged;
    }

    public override void OnDeactivate()
    {
        base.OnDeactivate();
        _settings.PropertyChanged -= HandlePropertyChanged;
    }

    private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only the three mirrored settings are copied back; other property names fall through.
        switch (e.PropertyName)
        {
            case nameof(ISettings.UpdateRate):
                UpdateRate = _settings.UpdateRate;
                break;
            
            case nameof(ISettings.FrequencyScale):
                FrequencyScale = _settings.FrequencyScale;
                break;
            
            case nameof(ISettings.ColorMap):
                ColorMap = _settings.ColorMap;
                break;
        }
    }

    private void DoResetSettings()
    {
        _settings.ResetToDefaults();
    }

    private void GetInitialValues()
    {
        UpdateRate = _settings.UpdateRate;
        FrequencyScale = _settings.FrequencyScale;
        ColorMap = _settings.ColorMap;
    }
}
