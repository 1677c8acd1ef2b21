/*
 * Code-behind that builds this landing page header from its XAML, compiled at build time, when
 * constructed.
 */
using Microsoft.Maui.Controls.Xaml;

namespace Caldelor.Presentation.Mobile.Pages.Landing;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class LandingPageHeaderDefault
{
    public LandingPageHeaderDefault()
    {
        InitializeComponent();
    }
}
