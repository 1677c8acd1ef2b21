/*
 * Shows the calibration overview and, when the view model signals that starting calibration has
 * completed, pushes a new CalibrationSPLPage; the handler stays subscribed only while the page is
 * visible.
 */
using Caldelor.Business.Mobile.ViewModels.Calibration;

namespace Caldelor.Presentation.Mobile.Pages.Calibration;

public partial class CalibrationOverviewPage : BaseContentPage<CalibrationOverviewViewModel>
{
    public CalibrationOverviewPage()
    {
        this.InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        this.ViewModel.StartCalibrationCommandCompleted += this.HandleStartCalibration;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Unsubscribing here keeps a hidden page from navigating when the event fires, and keeps
        // repeated appearances from stacking duplicate handlers.
        this.ViewModel.StartCalibrationCommandCompleted -= this.HandleStartCalibration;
    }

    private async void HandleStartCalibration(object sender, EventArgs e)
    {
        await this.Navigation.PushAsync(new CalibrationSPLPage());
    }
}
