/*
 * Shows the calibration disclaimer with its resolved view model; the calibrate handler opens the
 * calibration intro page modally, wrapped in a new navigation page.
 */
using Caldelor.Business.Mobile.ViewModels.Controls;
using Caldelor.Presentation.Mobile.Pages.Calibration;

namespace Caldelor.Presentation.Mobile.Controls;

public partial class CalibrationDisclaimer : BaseContentView<CalibrationDisclaimerViewModel>
{
    public CalibrationDisclaimer()
    {
        InitializeComponent();
    }

    private void OnCalibrateClicked(object? sender, EventArgs e)
    {
        Navigation.PushModalAsync(new NavigationPage(new CalibrationIntroPage()));
    }
}
