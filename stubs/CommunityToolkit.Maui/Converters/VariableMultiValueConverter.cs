// Stand-in for CommunityToolkit.Maui's VariableMultiValueConverter and MultiBindingCondition: combines the
// bools of a MultiBinding by ConditionType.
using System.Globalization;
using CommunityToolkit.Maui.Extensions;

namespace CommunityToolkit.Maui.Converters;

public enum MultiBindingCondition
{
    None,
    All,
}

public class VariableMultiValueConverter : ValueConverterExtension, IMultiValueConverter
{
    public MultiBindingCondition ConditionType { get; set; }

    /// <summary>
    /// All: every value is true (a value that is not a bool counts as false). None: no value is true.
    /// </summary>
    public object Convert(object[] values, Type targetType, object? parameter, CultureInfo culture) => ConditionType switch
    {
        MultiBindingCondition.All => values.All(v => v is true),
        _ => !values.Any(v => v is true),
    };

    public object[] ConvertBack(object value, Type[] targetTypes, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
