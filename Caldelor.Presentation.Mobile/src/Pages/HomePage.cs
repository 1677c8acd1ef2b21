using Caldelor.Business.Mobile.Enums;
using Caldelor.Business.Mobile.Services.Messages.RemoteUserMessaging;
using Caldelor.Business.Mobile.Services.PushMessaging;
using Caldelor.Business.Mobile.ViewModels;
using Caldelor.Presentation.Mobile.Extensions;
using Caldelor.Presentation.Mobile.Helpers;
using Caldelor.Presentation.Mobile.Pages.Calibration;
using Caldelor.Presentation.Mobile.Pages.Landing;
using Caldelor.Presentation.Mobile.Pages.Tools;
using Caldelor.Presentation.Mobile.Resources.Localization;
using Caldelor.Presentation.Mobile.Services.Measurements;

namespace Caldelor.Presentation.Mobile.Pages;

/// <summary>
/// The app's shell: one tab for the landing page, one per tool, the calibration overview (inside a
/// NavigationPage so the calibration steps push onto it) and the settings. It also receives the
/// remote and push messages for as long as the app runs.
/// </summary>
public class HomePage : TabbedPage
{
    private readonly LandingPage _landingPage;
    private readonly NavigationPage _calibrationPage;
    private readonly Dictionary<ToolPageType, Page> _toolPages;
    private bool _hasAskedPushPermission;

    public HomePage(ToolPageType? initialPage = null)
    {
        SetDynamicResource(StyleProperty, "TabbedPageStyle");
        BindingContext = ServiceHelper.GetService<HomeViewModel>();

        // LandingPage must be a direct child: it checks its Parent to know it is embedded here.
        _landingPage = new LandingPage();
        _toolPages = new Dictionary<ToolPageType, Page>
        {
            [ToolPageType.Decibel] = new DecibelPage(),
            [ToolPageType.Spectrum] = new SpectrumPage(),
            [ToolPageType.Spectrogram] = new SpectrogramPage(),
            [ToolPageType.Measurement] = new MeasurementPage(),
        };
        var overview = new CalibrationOverviewPage();
        _calibrationPage = new NavigationPage(overview) { Title = overview.Title };

        Children.Add(_landingPage);
        foreach (var page in _toolPages.Values)
        {
            Children.Add(page);
        }
        Children.Add(_calibrationPage);
        Children.Add(new SettingsPage());

        if (initialPage.HasValue)
        {
            NavigateToPage(initialPage.Value);
        }

        // Resolving the presenter subscribes it to connectivity changes, so queued measurements
        // sync when the internet returns.
        ServiceHelper.GetService<MeasurementSyncPresenter>();
        RegisterForMessages();
    }

    public void NavigateToPage(ToolPageType pageType) => CurrentPage = _toolPages[pageType];

    public void NavigateToCalibration() => CurrentPage = _calibrationPage;

    private void RegisterForMessages()
    {
        var messaging = ServiceHelper.GetService<IRemoteUserMessagingService>();
        messaging.RegisterForMaintenanceMessage(this, message => Dispatcher.Dispatch(async () =>
        {
            // Polling repeats the message every minute; one maintenance page is enough.
            if (!Navigation.ModalStack.Any(p => p is MaintenancePage))
            {
                await Navigation.PushModalAsync(new MaintenancePage(message));
            }
        }));
        messaging.RegisterForPopupMessage(this, message =>
        {
            // The announcement is shown once per run of the app.
            if (App.HasDisplayedAnnouncement)
            {
                return;
            }
            App.HasDisplayedAnnouncement = true;
            Dispatcher.Dispatch(async () =>
                await Navigation.ShowAlertModal(message.Title, message.Content, Localization.Modal_ContinueButtonText));
        });
        messaging.RegisterForRequestPushNotificationPopupMessage(this, message => Dispatcher.Dispatch(async () =>
        {
            // Polling repeats the request every minute; the user is asked once per run.
            if (_hasAskedPushPermission)
            {
                return;
            }
            _hasAskedPushPermission = true;
            if (await Navigation.ShowConfirmationModal(message.Title, message.Description, Localization.Button_Yes, Localization.Button_No))
            {
                await _landingPage.ViewModel.HandlePushNotificationPermission();
            }
        }));

        ServiceHelper.GetService<IPushNotificationManager>().RegisterPushMessageHandler(this, message =>
            Dispatcher.Dispatch(async () =>
                await Navigation.ShowAlertModal(message.Title, message.Content, Localization.Modal_ContinueButtonText)));
    }
}
