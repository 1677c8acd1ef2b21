/*
 * Starts the app and checks that it opens on the landing page, that a web link reaches the phone's
 * browser hook, and that NavigateToPage selects, for each ToolPageType value, the tab whose page
 * type is the value's name plus "Page".
 */
using Caldelor.Business.Mobile.Enums;
using Caldelor.Presentation.Mobile.Pages;
using Caldelor.Presentation.Mobile.Pages.Landing;

namespace Caldelor.Tests.App;

[Collection("App")]
public class StartTests
{
    [Fact]
    public async Task AppStartsOnTheLandingPageWhoseWebLinksOpenTheBrowserAndTabsFollowNavigateToPage()
    {
        var app = await AppRun.Start();
        var home = await app.Ui(() => (HomePage)app.Phone.Window!.Page!);
        Assert.IsType<LandingPage>(await app.TopPage());

        await app.Tap("Podcasts");
        Assert.NotNull(app.Phone.LastOpenedUri);

        // Each tool type selects its own tab.
        foreach (var type in Enum.GetValues<ToolPageType>())
            Assert.Equal(type.ToString() + "Page", await app.Ui(() => { home.NavigateToPage(type); return home.CurrentPage.GetType().Name; }));
    }
}
