/*
 * Code-behind for the LandingPageHeaderOorzaak view, which its constructor builds from XAML
 * compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;

namespace Caldelor.Presentation.Mobile.Pages.Landing;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class LandingPageHeaderOorzaak
{
    public LandingPageHeaderOorzaak()
    {
        InitializeComponent();
    }
}
