// Stand-in for CommunityToolkit.Maui's AppThemeResourceExtension: {AppThemeResource Key} looks up an
// AppThemeColor/AppThemeObject resource of the application and gives its theme-following binding.
using Microsoft.Maui.Controls.Xaml;

namespace CommunityToolkit.Maui.Extensions;

[ContentProperty(nameof(Key))]
public sealed class AppThemeResourceExtension : IMarkupExtension<BindingBase>
{
    public string? Key { get; set; }

    /// <summary>
    /// Looks the key up in the current application's resources, where the app merges its colour dictionaries
    /// before anything that uses them.
    /// </summary>
    public BindingBase ProvideValue(IServiceProvider serviceProvider)
    {
        if (Application.Current?.Resources.TryGetValue(Key!, out var resource) != true)
            throw new XamlParseException($"AppThemeResource: no resource with key '{Key}'");
        return resource switch
        {
            AppThemeColor color => color.GetBinding(),
            AppThemeObject theme => theme.GetBinding(),
            _ => throw new XamlParseException($"Resource '{Key}' is not an AppThemeColor or AppThemeObject")
        };
    }

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
}
