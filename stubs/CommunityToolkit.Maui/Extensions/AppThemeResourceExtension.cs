// Stand-in for CommunityToolkit.Maui's AppThemeResourceExtension: {AppThemeResource Key} looks up an
// AppThemeColor/AppThemeObject resource and gives its theme-following binding.
using Microsoft.Maui.Controls.Xaml;

namespace CommunityToolkit.Maui.Extensions;

[ContentProperty(nameof(Key))]
public sealed class AppThemeResourceExtension : IMarkupExtension<BindingBase>
{
    public string? Key { get; set; }

    /// <summary>
    /// Searches the resources of the XAML parents, nearest first, then those of the current application.
    /// </summary>
    public BindingBase ProvideValue(IServiceProvider serviceProvider)
    {
        var parents = (serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideParentValues)?.ParentObjects ?? [];
        foreach (var dictionary in parents.Select(p => p as ResourceDictionary ?? (p as IResourcesProvider)?.Resources)
                     .Append(Application.Current?.Resources))
        {
            if (dictionary != null && dictionary.TryGetValue(Key!, out var resource))
            {
                return resource switch
                {
                    AppThemeColor color => color.GetBinding(),
                    AppThemeObject theme => theme.GetBinding(),
                    _ => throw new XamlParseException($"Resource '{Key}' is not an AppThemeColor or AppThemeObject")
                };
            }
        }
        throw new XamlParseException($"AppThemeResource: no resource with key '{Key}'");
    }

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
}
