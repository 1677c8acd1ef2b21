/*
 * Turns a ColorMap into a horizontal brush. The map's plot gradient gives parallel arrays of
 * colours and positions, each pair becomes one gradient stop, and the brush runs left to right
 * across the element. Any value that is not a ColorMap gives null, and ConvertBack throws.
 */
using System.Globalization;
using Caldelor.Business.Mobile.Enums;
using Caldelor.Presentation.Mobile.Extensions;

namespace Caldelor.Presentation.Mobile.Converters;

/// <summary>
/// A colour map as a left-to-right brush with the plot gradient's stops.
/// </summary>
public class ColorMapToGradientBrushConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is not ColorMap colorMap)
        {
            return null;
        }

        var gradient = colorMap.ToGradient();
        var stops = new GradientStopCollection();
        // Positions is read with the same index, so it must be at least as long as Colors.
        for (int i = 0; i < gradient.Colors.Length; i++)
        {
            var color = gradient.Colors[i];
            stops.Add(new GradientStop(Color.FromRgba(color.Red, color.Green, color.Blue, color.Alpha), gradient.Positions[i]));
        }

        // The points are relative to the element's bounds, from (0,0) to (1,0).
        return new LinearGradientBrush(stops, new Point(0, 0), new Point(1, 0));
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
