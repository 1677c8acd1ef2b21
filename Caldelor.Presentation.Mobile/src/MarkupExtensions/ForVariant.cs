using System.ComponentModel;

namespace Caldelor.Presentation.Mobile.MarkupExtensions;

/// <summary>
/// Picks the value given for the variant the app is built as (MauiProgram.Variant), or Default
/// when that variant has none. Text values from XAML are converted to the target property's type.
/// </summary>
public class ForVariant : IMarkupExtension
{
    public object? Default { get; set; }
    public object? Valtebex { get; set; }
    public object? Oorzaak { get; set; }

    public object? ProvideValue(IServiceProvider serviceProvider)
    {
        object? value = MauiProgram.Variant.ToLowerInvariant() switch
        {
            "valtebex" => Valtebex,
            "oorzaak" => Oorzaak,
            _ => null
        } ?? Default;

        if (value is not string text
            || serviceProvider?.GetService(typeof(IProvideValueTarget)) is not IProvideValueTarget target)
        {
            return value;
        }

        // The property's own converter (Grid.RowDefinitions has one), else its type's.
        TypeConverter? converter = target.TargetProperty is BindableProperty property
            ? TypeDescriptor.GetProperties(property.DeclaringType)[property.PropertyName]?.Converter
            : null;

        return converter?.CanConvertFrom(typeof(string)) == true
            ? converter.ConvertFromInvariantString(text.Trim())
            : text;
    }
}
