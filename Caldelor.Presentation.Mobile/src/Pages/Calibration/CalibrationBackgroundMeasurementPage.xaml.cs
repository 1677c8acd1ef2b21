/*
 * Shows the calibration background-measurement step and, when the view model reports that step
 * finished while the page is visible, pushes the next measurement page.
 */
using Caldelor.Presentation.Mobile.Resources.Localization;
using CommunityToolkit.Maui.Converters;
using Caldelor.Presentation.Mobile.Controls;
using Caldelor.Presentation.Mobile.Converters;
using Caldelor.Presentation.Mobile.Pages;
using Caldelor.Business.Mobile.ViewModels.Calibration;

namespace Caldelor.Presentation.Mobile.Pages.Calibration;

public partial class CalibrationBackgroundMeasurementPage : BaseContentPage<CalibrationViewModel>
{
    public CalibrationBackgroundMeasurementPage()
    {
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Subscribing here and unsubscribing in OnDisappearing keeps exactly one handler attached
        // per appearance, so returning to this page does not stack duplicate navigations.
        ViewModel.BackgroundMeasurementFinished += HandleContinue;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        ViewModel.BackgroundMeasurementFinished -= HandleContinue;
    }

    /// <summary>
    /// Each finish event pushes a fresh page instance.
    /// </summary>
    private async void HandleContinue(object? sender, EventArgs e) =>
        await Navigation.PushAsync(new CalibrationMeasurementPage());
}
