using System.Globalization;
using Caldelor.Business.Mobile.Enums;

namespace Caldelor.Presentation.Mobile.Converters;

/// <summary>
/// The colour a colour map draws loud sound in (the gradient's last colour), in Dutch.
/// </summary>
public class ColorMapLoudDescriptionConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value switch
    {
        ColorMap.Cool => "groen",
        ColorMap.Magma => "lichtoranje",
        ColorMap.Grey => "wit",
        ColorMap.Valtebex => "roze",
        _ => "rood"
    };

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
