using System.Globalization;

namespace Caldelor.Presentation.Mobile.Converters;

/// <summary>
/// True unless the given variant is the one the app is built as; true when no variant is given.
/// </summary>
public class IsNotWhitelabelVariantConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is not string variant || !IsWhitelabelVariantConverter.IsCurrentVariant(variant);

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
