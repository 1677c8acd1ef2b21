using Caldelor.Business.Mobile.ViewModels;
using Caldelor.Presentation.Mobile.Helpers;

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
        try
        {
            await Browser.Default.OpenAsync(new Uri(url), new BrowserLaunchOptions
            {
                LaunchMode = BrowserLaunchMode.SystemPreferred,
                TitleMode = BrowserTitleMode.Show,
                PreferredToolbarColor = ColorHelper.Background,
                PreferredControlColor = ColorHelper.Primary
            });
        }
        catch (Exception ex)
        {
            // An async void handler: a failed browser launch is only logged, as on the landing
            // page.
            Console.WriteLine(ex);
        }
    }
}
