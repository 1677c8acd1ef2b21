using CommunityToolkit.Maui;

namespace Caldelor.Presentation.Mobile.Helpers;

/// <summary>
/// The theme's colours, read from the AppThemeColor entries of the app's merged dictionaries and
/// resolved for the current app theme at each read.
/// </summary>
public static class ColorHelper
{
    public static Color Accent => GetThemeColor(nameof(Accent));
    public static Color Background => GetThemeColor(nameof(Background));
    public static Color Primary => GetThemeColor(nameof(Primary));
    public static Color PrimaryLight => GetThemeColor(nameof(PrimaryLight));
    public static Color PrimaryLightUnselected => GetThemeColor(nameof(PrimaryLightUnselected));
    public static Color Text => GetThemeColor(nameof(Text));
    public static Color SemiTransparent => GetThemeColor(nameof(SemiTransparent));

    private static Color GetThemeColor(string key)
    {
        // Before the app and its dictionaries exist there is no theme colour yet.
        if (Application.Current is not { } app
            || !app.Resources.TryGetValue(key, out var value)
            || value is not AppThemeColor color)
        {
            return Colors.Transparent;
        }

        return app.RequestedTheme == AppTheme.Dark ? color.Dark : color.Light;
    }
}
