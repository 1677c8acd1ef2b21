// Stand-in for CommunityToolkit.Maui's EnumToBoolConverter: true when the bound enum value is one of TrueValues.
using System.Globalization;
using CommunityToolkit.Maui.Extensions;

namespace CommunityToolkit.Maui.Converters;

public class EnumToBoolConverter : ValueConverterExtension, IValueConverter
{
    public IList<Enum> TrueValues { get; } = new List<Enum>();

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is Enum e && TrueValues.Contains(e);

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
