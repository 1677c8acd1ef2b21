/*
 * Reusable view whose constructor only builds the layout declared in its paired XAML markup.
 */
namespace Caldelor.Presentation.Mobile.Pages.Landing;

public partial class LandingPageButtonsDefault : ContentView
{
    public LandingPageButtonsDefault()
    {
        InitializeComponent();
    }
}
