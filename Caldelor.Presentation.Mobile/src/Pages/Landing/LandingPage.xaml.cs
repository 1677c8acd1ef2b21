/*
 * Forwards view-model requests to navigation. Tool requests either go through an enclosing
 * HomePage or replace the app's main page. Web links open in the system browser, and survey and
 * calibration requests push modal pages. Handlers are attached in OnAppearing and detached in
 * OnDisappearing, so they only react while the page is shown. On one fixed day the survey button
 * appears, and each return to the foreground may offer a survey prompt until one is accepted
 * during this run.
 */
using Microsoft.Maui.ApplicationModel;
using Caldelor.Business.Mobile.ViewModels;
using Caldelor.Presentation.Mobile.Extensions;
using Caldelor.Presentation.Mobile.Helpers;
using Caldelor.Presentation.Mobile.Pages.Calibration;
using Caldelor.Presentation.Mobile.Pages.Survey;
using Caldelor.Presentation.Mobile.Resources.Localization;
using Caldelor.Business.Mobile.Enums;
using Caldelor.Business.Mobile.Helpers;

namespace Caldelor.Presentation.Mobile.Pages.Landing;

public partial class LandingPage : BaseContentPage<LandingPageViewModel>
{
    /// <summary>
    /// Defaults to true until OnAppearing recomputes it.
    /// </summary>
    public static readonly BindableProperty ShowCalibrationButtonProperty
        = BindableProperty.Create(nameof(ShowCalibrationButton), typeof(bool), typeof(LandingPage), defaultValue: true, defaultBindingMode: BindingMode.OneWay);
    public bool ShowCalibrationButton
    {
        get => (bool)GetValue(ShowCalibrationButtonProperty);
        set => SetValue(ShowCalibrationButtonProperty, value);
    }
    
    private HomePage _parentHomePage;
    /// <summary>
    /// Keeps a second prompt from stacking if the app is foregrounded while one is still open.
    /// </summary>
    private bool _showingSurveyPrompt;
    private LifecycleEventHandler _lifecycleEventHandler;
    
    public LandingPage()
    {
        InitializeComponent();
    }
    
    protected override void OnAppearing()
    {
        base.OnAppearing();

        // A non-null parent means the page is hosted inside a HomePage, which hides the
        // calibration button and changes how tool requests navigate.
        _parentHomePage = Parent as HomePage;
        ShowCalibrationButton = ViewModel.CalibrationEnabled && _parentHomePage == null;

        // Kept in a field so OnDisappearing unsubscribes from the same instance.
        _lifecycleEventHandler = ServiceHelper.GetService<LifecycleEventHandler>();
        _lifecycleEventHandler.OnForeground += HandleOnForeground;

        if (IsNoiseAwarenessDay())
        {
            // Only ever set to true here, never reset by this page.
            ViewModel.ShowSurveyButton = true;
        }
        
        ViewModel.OpenToolPageRequested += HandleOpenToolPage;
        ViewModel.OpenWebPageRequested += HandleOpenWebPage;
        ViewModel.OpenCalibrationRequested += HandleOpenCalibration;
        ViewModel.StartSurveyRequested += HandleStartSurvey;
        ViewModel.PropertyChanged += HandleViewModelPropertyChanged;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        
        // Mirrors OnAppearing; without it, repeated appearances would stack handlers and navigate
        // several times per request.
        ViewModel.OpenToolPageRequested -= HandleOpenToolPage;
        ViewModel.OpenWebPageRequested -= HandleOpenWebPage;
        ViewModel.OpenCalibrationRequested -= HandleOpenCalibration;
        ViewModel.StartSurveyRequested -= HandleStartSurvey;
        ViewModel.PropertyChanged -= HandleViewModelPropertyChanged;
        _lifecycleEventHandler.OnForeground -= HandleOnForeground;
    }
    
    private void HandleViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Same rule as OnAppearing, so the button follows calibration being toggled while visible.
        if (e.PropertyName == nameof(ViewModel.CalibrationEnabled))
        {
            ShowCalibrationButton = ViewModel.CalibrationEnabled && _parentHomePage == null;
        }
    }

    private void HandleOpenToolPage(object sender, LandingPageViewModel.ToolPageTypeEventArgs args)
    {
        if (_parentHomePage != null)
        {
            _parentHomePage.NavigateToPage(args.PageType);
            return;
        }

        // With no host the whole main page is replaced; null args opens HomePage(null).
        var homePage = args != null ? new HomePage(args.PageType) : new HomePage(null);
        Application.Current.MainPage = homePage;
    }
    
    private async void HandleOpenWebPage(object sender, string url)
    {
        try
        {
            // A malformed url makes this throw; the catch only logs it to the console.
            var uri = new Uri(url);
            var options = new BrowserLaunchOptions
            {
                LaunchMode = BrowserLaunchMode.SystemPreferred,
                TitleMode = BrowserTitleMode.Show,
                PreferredToolbarColor = ColorHelper.Background,
                PreferredControlColor = ColorHelper.Primary
            };
            await Browser.Default.OpenAsync(uri, options);        
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
    
    private async void HandleStartSurvey(object sender, EventArgs e)
    {
        await Navigation.PushModalAsync(new NavigationPage(new StartSurveyPage()));
    }
    
    private async void HandleOpenCalibration(object sender, EventArgs e)
    {
        await Navigation.PushModalAsync(new NavigationPage(new CalibrationSPLPage()));
    }

    private void ShowSurveyPromptIfNeeded()
    {
        if (_showingSurveyPrompt || !IsNoiseAwarenessDay() || App.HasEnteredNADSurveyOnceThisRuntime)
        {
            return;
        }

        // Queues the prompt on the dispatcher rather than showing it inside the foreground
        // callback.
        Dispatcher.Dispatch(async () => { await ShowSurveyPrompt(); });
    }

    private async Task ShowSurveyPrompt()
    {
        _showingSurveyPrompt = true;

        var result = await Navigation.ShowConfirmationModal(Localization.Survey_Prompt_Title,
            Localization.Survey_Prompt_Body,
            Localization.Survey_Prompt_Button_Start,
            Localization.Survey_Prompt_Button_Later);

        if (result)
        {
            // Accepting stops further prompts for this run; choosing later leaves the flag unset,
            // so the next foreground prompts again.
            App.HasEnteredNADSurveyOnceThisRuntime = true;
            ViewModel.StartSurvey("survey_prompt");
        }
        
        _showingSurveyPrompt = false;
    }
    
    private bool IsNoiseAwarenessDay()
    {
        var date = new DateTime(2024, 04, 24);
        // Compares local calendar dates only, so the time of day is ignored.
        return DateTime.Now.Date == date;
    }

    private void HandleOnForeground()
    {
        ShowSurveyPromptIfNeeded();
    }
}
