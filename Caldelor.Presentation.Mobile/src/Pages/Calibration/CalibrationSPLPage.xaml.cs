/*
 * Resets the calibration view model each time the page appears and, while shown, opens the
 * calibration intro page when the view model reports its steps completed.
 */
using Caldelor.Business.Mobile.ViewModels.Calibration;

namespace Caldelor.Presentation.Mobile.Pages.Calibration;

public partial class CalibrationSPLPage : BaseContentPage<CalibrationViewModel>
{
	public CalibrationSPLPage()
	{
		InitializeComponent();
	}

    protected override void OnAppearing()
    {
        base.OnAppearing();

        ViewModel.Reset();
        ViewModel.BeginCalibrationStepsCompleted += HandleContinue;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        // Pairs with the subscription on appearing, so repeat visits don't stack handlers.
        ViewModel.BeginCalibrationStepsCompleted -= HandleContinue;
    }

    private async void HandleContinue(object? sender, EventArgs e)
    {
        await Navigation.PushAsync(new CalibrationIntroPage());
    }
}
