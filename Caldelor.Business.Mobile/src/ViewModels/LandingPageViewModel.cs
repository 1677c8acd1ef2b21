/*
 * Backs the landing page. Its commands do not navigate but raise events for the page to act on,
 * and starting calibration or a survey is also recorded with the analytics service. Each
 * activation rereads from configuration whether the calibration button is enabled. It can also
 * request push notification permission and, when permission is granted, write the token to the
 * console.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Caldelor.Business.Mobile.Configuration;
using Caldelor.Business.Mobile.Enums;
using Caldelor.Business.Mobile.Services.Analytics;
using static Caldelor.Business.Mobile.Services.Analytics.Events;
using Caldelor.Business.Mobile.Services.PushMessaging;

namespace Caldelor.Business.Mobile.ViewModels;

public class LandingPageViewModel : BaseViewModel
{
    private bool _calibrationEnabled;
    private bool _showSurveyButton;

    private readonly IAnalyticsService _analyticsService;
    private readonly IPushNotificationManager _pushNotificationManager;
    private readonly IConfigService _configService;

    public event EventHandler<ToolPageTypeEventArgs> OpenToolPageRequested;
    public event EventHandler<string> OpenWebPageRequested;
    public event EventHandler OpenCalibrationRequested;
    public event EventHandler StartSurveyRequested;

    public ICommand OpenToolPageCommand { get; }
    public ICommand OpenWebPageCommand { get; }
    public ICommand OpenCalibrationCommand { get; }
    public ICommand StartSurveyCommand { get; }

    public bool CalibrationEnabled
    {
        get => _calibrationEnabled;
        set => SetProperty(ref _calibrationEnabled, value);
    }

    public bool ShowSurveyButton
    {
        get => _showSurveyButton;
        set => SetProperty(ref _showSurveyButton, value);
    }

    public LandingPageViewModel(
        IAnalyticsService analyticsService,
        IPushNotificationManager pushNotificationManager,
        IConfigService configService)
    {
        _analyticsService = analyticsService;
        _pushNotificationManager = pushNotificationManager;
        _configService = configService;

        // The page type comes from the command parameter and is wrapped in ToolPageTypeEventArgs
        // for subscribers.
        OpenToolPageCommand = new RelayCommand<ToolPageType>(pageType =>
        {
            OpenToolPageRequested?.Invoke(this, new ToolPageTypeEventArgs(pageType));
        });

        // The URL from the command parameter is forwarded unchanged.
        OpenWebPageCommand = new RelayCommand<string>(url =>
        {
            OpenWebPageRequested?.Invoke(this, url);
        });

        OpenCalibrationCommand = new RelayCommand(HandleOpenCalibration);

        // The button tags its survey start with a fixed source; other callers pass their own
        // source to StartSurvey.
        StartSurveyCommand = new RelayCommand(() => StartSurvey("landing_page_button"));
    }

    public override void OnActivate()
    {
        base.OnActivate();
        Initialize();
    }

    /// <summary>
    /// Records the start with the given source before asking subscribers to open the survey; with
    /// no subscriber, only the analytics event happens.
    /// </summary>
    public void StartSurvey(string source)
    {
        _analyticsService.TrackEvent(new SurveyStartedEvent(source));
        StartSurveyRequested?.Invoke(this, null);
    }

    public async Task HandlePushNotificationPermission()
    {
        // Awaits the permission request; a refusal ends the method without further work.
        var areNotificationsAllowed = await _pushNotificationManager.RequestPushNotificationPermission();

        if (areNotificationsAllowed)
        {
            Console.WriteLine(_pushNotificationManager.GetToken());
        }
    }

    private void Initialize()
    {
        // false is supplied as the default value for the key.
        CalibrationEnabled = _configService.GetValue<bool>(ConfigurationKeys.LandingPage.CalibrationButtonEnabled, false);
    }

    private void HandleOpenCalibration()
    {
        _analyticsService.TrackEvent(new CalibrationStartedEvent("landing_page"));
        OpenCalibrationRequested?.Invoke(this, null);
    }

    /// <summary>
    /// Carries the requested page type, which is set only in the constructor.
    /// </summary>
    public class ToolPageTypeEventArgs : EventArgs
    {
        public ToolPageType PageType { get; private set; }

        public ToolPageTypeEventArgs(ToolPageType pageType)
        {
            PageType = pageType;
        }
    }
}
