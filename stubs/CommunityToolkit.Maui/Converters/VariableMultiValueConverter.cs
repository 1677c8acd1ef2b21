// Stand-in for CommunityToolkit.Maui's VariableMultiValueConverter and MultiBindingCondition: whether all the
// bools of a MultiBinding are true.
using System.Globalization;
using CommunityToolkit.Maui.Extensions;

namespace CommunityToolkit.Maui.Converters;

public enum MultiBindingCondition
{
    All,
}

public class VariableMultiValueConverter : ValueConverterExtension, IMultiValueConverter
{
    public MultiBindingCondition ConditionType { get; set; }

    /// <summary>
    /// All (the only condition the app sets): every value is true; a value that is not a bool counts as false.
    /// </summary>
    public object Convert(object[] values, Type targetType, object? parameter, CultureInfo culture) => values.All(v => v is true);

    public object[] ConvertBack(object value, Type[] targetTypes, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
