/*
 * Shows one of two localized descriptions, chosen by whether the view model reports an SPL meter,
 * and opens the background measurement page once the view model's continue command completes. The
 * handler is attached on appearing and detached on disappearing, so it is attached only while the
 * page is visible.
 */
using System;
using Microsoft.Maui.Controls;
using Caldelor.Business.Mobile.ViewModels.Calibration;
using Caldelor.Presentation.Mobile.Resources.Localization;

namespace Caldelor.Presentation.Mobile.Pages.Calibration;

public partial class CalibrationIntroPage : BaseContentPage<CalibrationViewModel>
{
    public static readonly BindableProperty DescriptionTextProperty =
        BindableProperty.Create(nameof(DescriptionText), typeof(string), typeof(CalibrationIntroPage), null, BindingMode.OneWay);

    public string DescriptionText
    {
        get => (string)GetValue(DescriptionTextProperty);
        set => SetValue(DescriptionTextProperty, value);
    }

    public CalibrationIntroPage() : base() => InitializeComponent();

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Re-evaluated on every appearance, so a changed hasSPLMeter shows up when the user
        // navigates back.
        DescriptionText = ViewModel.hasSPLMeter 
            ? Localization.CalibrationIntro_Description_WithSPL 
            : Localization.CalibrationIntro_Description_WithoutSPL;
        
        // Paired with the removal in OnDisappearing so that returning to this page does not stack
        // handlers and push the next page several times.
        ViewModel.ContinueCommandCompleted += HandleContinue;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        ViewModel.ContinueCommandCompleted -= HandleContinue;
    }

    /// <summary>
    /// Must be async void to match the event handler signature.
    /// </summary>
    private async void HandleContinue(object sender, EventArgs e) => await Navigation.PushAsync(new CalibrationBackgroundMeasurementPage());
}
