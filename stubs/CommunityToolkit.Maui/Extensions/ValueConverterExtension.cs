// Stand-in for CommunityToolkit.Maui's ValueConverterExtension: lets a converter be written inline as
// {toolkit:SomeConverter}, giving the converter itself.
namespace CommunityToolkit.Maui.Extensions;

public abstract class ValueConverterExtension : IMarkupExtension
{
    public object ProvideValue(IServiceProvider serviceProvider) => this;
}
