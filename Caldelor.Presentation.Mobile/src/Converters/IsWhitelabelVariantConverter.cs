using System.Globalization;

namespace Caldelor.Presentation.Mobile.Converters;

/// <summary>
/// True when the given variant is the one the app is built as, or when no variant is given.
/// </summary>
public class IsWhitelabelVariantConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is not string variant || IsCurrentVariant(variant);

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();

    internal static bool IsCurrentVariant(string variant) =>
        string.Equals(variant, MauiProgram.Variant, StringComparison.OrdinalIgnoreCase);
}
