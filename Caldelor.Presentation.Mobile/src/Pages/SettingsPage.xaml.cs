using Caldelor.Business.Mobile.ViewModels;

namespace Caldelor.Presentation.Mobile.Pages;

public partial class SettingsPage : BaseContentPage<SettingsViewModel>
{
    public SettingsPage()
    {
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Subscribed only while visible, paired with the removals in OnDisappearing.
        ViewModel.OnOpenCalibrationCommandCompleted += HandleOpenCalibration;
        ViewModel.OnOpenUrl += HandleOpenUrl;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        ViewModel.OnOpenCalibrationCommandCompleted -= HandleOpenCalibration;
        ViewModel.OnOpenUrl -= HandleOpenUrl;
    }

    /// <summary>
    /// The calibration overview is a tab of the home page; the calibration runs from there.
    /// </summary>
    private void HandleOpenCalibration(object? sender, EventArgs e) => (Parent as HomePage)?.NavigateToCalibration();

    private async void HandleOpenUrl(object? sender, string url)
    {
        await Launcher.OpenAsync(url);
    }
}
