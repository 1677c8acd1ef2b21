using Caldelor.Business.Mobile.Settings;
using Caldelor.Presentation.Mobile.Helpers;
using Caldelor.Presentation.Mobile.Pages.Calibration;
using Caldelor.Presentation.Mobile.Resources.Localization;

namespace Caldelor.Presentation.Mobile.Extensions;

public static class CalibrationPromptExtensions
{
    /// <summary>
    /// Page types that prompted during this run; without it the prompt would return each time the
    /// page reappears after the modal closes.
    /// </summary>
    private static readonly HashSet<Type> PromptedPages = new();

    /// <summary>
    /// Offers the calibration flow while the microphone is uncalibrated, by the same rule as the
    /// calibration disclaimer: no calibration stored, or an offset of 0.
    /// </summary>
    public static async Task ShowCalibrationPromptIfNeeded(this Page page)
    {
        var calibration = ServiceHelper.GetService<ISettings>().CalibrationSettings;
        if ((calibration != null && calibration.MicrophoneOffset != 0) || !PromptedPages.Add(page.GetType()))
        {
            return;
        }

        if (await page.Navigation.ShowConfirmationModal(Localization.CalibrationOverview_Title, Localization.CalibrationOverview_Description,
                Localization.CalibrationOverview_StartCalibration, Localization.Modal_CancelButtonText))
        {
            await page.Navigation.PushModalAsync(new NavigationPage(new CalibrationSPLPage()));
        }
    }
}
