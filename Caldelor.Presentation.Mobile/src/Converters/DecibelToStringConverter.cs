using System.Globalization;

namespace Caldelor.Presentation.Mobile.Converters;

/// <summary>
/// Formats a level as "45.3 dB"; with the parameter true a positive value gets a plus sign.
/// </summary>
public class DecibelToStringConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        float level = System.Convert.ToSingle(value ?? 0f, culture);
        string sign = parameter is true && level > 0 ? "+" : "";
        return $"{sign}{level.ToString("0.0", culture)} dB";
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
