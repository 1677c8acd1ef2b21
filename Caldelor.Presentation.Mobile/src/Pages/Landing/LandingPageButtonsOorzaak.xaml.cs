namespace Caldelor.Presentation.Mobile.Pages.Landing;

public partial class LandingPageButtonsOorzaak : ContentView
{
    public LandingPageButtonsOorzaak()
    {
        // The three tool buttons; command bindings resolve against the inherited
        // LandingPageViewModel.
        InitializeComponent();
    }
}
