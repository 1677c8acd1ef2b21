/*
 * Runs the survey start screen. The constructor sets disclaimer acceptance on the view model to
 * false and puts a logo in the navigation title bar. The page subscribes to view model events when
 * it appears and unsubscribes when it disappears, so its handlers react only while it is showing.
 * A continue event pushes the sound survey page once the state has left Start, and URL requests
 * open through the system launcher.
 */
using Caldelor.Business.Mobile.ViewModels.Surveys;
using Caldelor.Presentation.Mobile.Controls;
using Caldelor.Presentation.Mobile.Extensions;
using Caldelor.Presentation.Mobile.Helpers;
using Caldelor.Presentation.Mobile.Resources.Localization;

namespace Caldelor.Presentation.Mobile.Pages.Survey;

public partial class StartSurveyPage : BaseContentPage<SurveyViewModel>
{
    public StartSurveyPage()
    {
        InitializeComponent();
        
        // A newly built page starts with the disclaimer not accepted, even if the view model
        // already held true.
        ViewModel.IsDisclaimerAccepted = false;
        
        var headerImage = new Microsoft.Maui.Controls.Frame
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            CornerRadius = 0,
            BackgroundColor = ColorHelper.Background,
            VerticalOptions = LayoutOptions.Center,
            Padding = new Thickness(-55, 0 ,0, 0),
            Content = new Microsoft.Maui.Controls.Image
            {
                Source = "logo_solsavex.png",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
            }
        };

        NavigationPage.SetTitleView(this, headerImage);
    }

    #region Lifecycle
    protected override void OnAppearing()
    {
        base.OnAppearing();

        ViewModel.ContinueCompleted += HandleContinue;
        ViewModel.OnOpenUrl += HandleOpenUrl;

        // The calibration prompt is limited to the Start state, so returning to this page later
        // does not show it again.
        if (ViewModel.State == SurveyState.Start)
        {
            this.ShowCalibrationPromptIfNeeded();
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        // These removals match the subscriptions in OnAppearing. Without them, each return to the
        // page would add another handler, and one continue event would push SoundSurveyPage more
        // than once.
        ViewModel.ContinueCompleted -= HandleContinue;
        ViewModel.OnOpenUrl -= HandleOpenUrl;
    }
    #endregion Lifecycle

    #region Events
    /// <summary>
    /// This is async void because it is an event handler, so any exception from PushAsync is not
    /// caught here.
    /// </summary>
    private async void HandleContinue(object? sender, EventArgs e)
    {
        // ContinueCompleted alone is not enough; navigation happens only once the view model has
        // left the Start state.
        if (ViewModel.State != SurveyState.Start)
        {
            await Navigation.PushAsync(new SoundSurveyPage());
        }
    }

    private async void HandleOpenUrl(object? sender, string url)
    {
        await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(url);
    }
    #endregion Events

    #region Handlers
    private void HandleCheckBoxCheckedChanged(object? sender, CheckedChangedEventArgs e)
    {
        // Copies the checkbox's new value, so unchecking withdraws acceptance just as checking
        // grants it.
        ViewModel.IsDisclaimerAccepted = e.Value;
    }
    #endregion Handlers
}
