using System.Globalization;

namespace Caldelor.Presentation.Mobile.Converters;

/// <summary>
/// Typed text to a float; empty or unreadable text gives null. Both "." and "," are read as the
/// decimal separator.
/// </summary>
public class StringToNullableFloatConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is float number ? number.ToString(CultureInfo.InvariantCulture) : null;

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        float.TryParse((value as string)?.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float number)
            ? number
            : null;
}
