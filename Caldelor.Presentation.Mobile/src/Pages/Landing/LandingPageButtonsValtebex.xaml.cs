/*
 * Code-behind for a MAUI ContentView whose layout is declared in XAML.
 */
using Microsoft.Maui.Controls;

namespace Caldelor.Presentation.Mobile.Pages.Landing;

public partial class LandingPageButtonsValtebex : ContentView
{
    public LandingPageButtonsValtebex()
    {
        // Builds the XAML elements; named children are null before this runs.
        InitializeComponent();
    }
}
