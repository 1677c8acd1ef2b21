/*
 * Drives the calibration measurement step. On appearing it picks description text by whether the
 * view model reports an SPL meter and subscribes to the view model's calibration-finished event.
 * On disappearing it unsubscribes. When calibration finishes, the view model is reset, a success
 * alert is awaited, and navigation then leaves the page.
 */
using CommunityToolkit.Maui.Views;
using Caldelor.Business.Mobile.ViewModels.Calibration;
using Caldelor.Presentation.Mobile.Controls;
using Caldelor.Presentation.Mobile.Extensions;
using Caldelor.Presentation.Mobile.Resources.Localization;

namespace Caldelor.Presentation.Mobile.Pages.Calibration;

public partial class CalibrationMeasurementPage : BaseContentPage<CalibrationViewModel>
{
    /// <summary>
    /// Defaults to one-way and null; the page sets it in code on every appearance.
    /// </summary>
    public static readonly BindableProperty DescriptionTextProperty = BindableProperty.Create(
            propertyName: nameof(DescriptionText),
            typeof(string),
            typeof(CalibrationMeasurementPage),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay
        );

    public string DescriptionText
    {
        get => (string)GetValue(DescriptionTextProperty);
        set => SetValue(DescriptionTextProperty, value);
    }

    public CalibrationMeasurementPage()
    {
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        DescriptionText = ViewModel.hasSPLMeter ? Localization.CalibrationMeasurement_Description_WithSPL : Localization.CalibrationMeasurement_Description_WithoutSPL;

        // Paired with the removal in OnDisappearing, so repeated appearances do not stack
        // duplicate handlers.
        ViewModel.CalibrationFinished += HandleContinue;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        ViewModel.CalibrationFinished -= HandleContinue;
    }

    private async void HandleContinue(object sender, EventArgs e)
    {
        ViewModel.Reset();

        await Navigation.ShowAlertModal(Localization.CalibrationSuccessModal_Title, Localization.CalibrationSuccessModal_Content, Localization.Modal_ContinueButtonText);

        // If an overview page is in the navigation stack, pop back to the root; otherwise close
        // the current modal.
        if (Navigation.NavigationStack.Any(p => p is CalibrationOverviewPage))
        {
            await Navigation.PopToRootAsync();
        }
        else
        {
            await Navigation.PopModalAsync();
        }
    }
}
