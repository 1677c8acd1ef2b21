using System.Globalization;
using Caldelor.Business.Mobile.Enums;

namespace Caldelor.Presentation.Mobile.Converters;

/// <summary>
/// The colour a colour map draws soft sound in (the gradient's first colour), in Dutch.
/// </summary>
public class ColorMapSoftDescriptionConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value switch
    {
        ColorMap.Cool => "paars",
        ColorMap.Magma or ColorMap.Grey => "zwart",
        _ => "blauw"
    };

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
