namespace Caldelor.Presentation.Mobile.Pages.Landing;

public partial class LandingPageBackgroundValtebex : Grid
{
    /// <summary>
    /// Two soft circles in the lower right corner behind the landing content; taps pass through.
    /// </summary>
    public LandingPageBackgroundValtebex()
    {
        InitializeComponent();
    }
}
