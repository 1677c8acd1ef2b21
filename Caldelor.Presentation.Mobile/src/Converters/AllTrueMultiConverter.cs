using System.Globalization;

namespace Caldelor.Presentation.Mobile.Converters;

/// <summary>
/// True when every bound value is the boolean true.
/// </summary>
public class AllTrueMultiConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object? parameter, CultureInfo culture) =>
        values is not null && values.All(value => value is true);

    public object[] ConvertBack(object value, Type[] targetTypes, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
