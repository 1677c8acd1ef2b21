/*
 * Activates the spectrogram control while the page is visible, deactivates it when hidden, and may
 * prompt for calibration on each appearance.
 */
using Caldelor.Business.Mobile.ViewModels;
using Caldelor.Presentation.Mobile.Extensions;

namespace Caldelor.Presentation.Mobile.Pages.Tools;

public partial class SpectrogramPage : BaseContentPage<SpectrogramViewModel>
{
    public SpectrogramPage()
    {
        InitializeComponent();
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        
        this.spectrogram.OnActivate();
        this.ShowCalibrationPromptIfNeeded();
    }
    
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        
        // Pairs with the activation in OnAppearing, so the control runs only while the page is
        // shown.
        this.spectrogram.OnDeactivate();
    }
}
