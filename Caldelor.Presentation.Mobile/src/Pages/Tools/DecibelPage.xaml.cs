using Caldelor.Business.Mobile.ViewModels;
using Caldelor.Presentation.Mobile.Pages.Calibration;

namespace Caldelor.Presentation.Mobile.Pages.Tools;

public partial class DecibelPage : BaseContentPage<DecibelViewModel>
{
    public DecibelPage()
    {
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Subscribed only while visible, paired with the removal in OnDisappearing.
        ViewModel.StartCalibrationCommandCompleted += HandleStartCalibration;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        ViewModel.StartCalibrationCommandCompleted -= HandleStartCalibration;
    }

    /// <summary>
    /// Opens the calibration flow from its first step, modally, as the landing page does.
    /// </summary>
    private async void HandleStartCalibration(object? sender, EventArgs e) =>
        await Navigation.PushModalAsync(new NavigationPage(new CalibrationSPLPage()));
}
