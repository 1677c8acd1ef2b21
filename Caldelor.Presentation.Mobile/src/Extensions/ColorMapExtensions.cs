using Caldelor.Business.Mobile.Enums;
using Visualization.Data;

namespace Caldelor.Presentation.Mobile.Extensions;

public static class ColorMapExtensions
{
    /// <summary>
    /// The plot gradient drawn for a colour map setting.
    /// </summary>
    public static Gradient ToGradient(this ColorMap colorMap) => colorMap switch
    {
        ColorMap.Cool => ColorGradient.Cool,
        ColorMap.Magma => ColorGradient.Magma,
        ColorMap.Grey => ColorGradient.Grey,
        ColorMap.Valtebex => ColorGradient.Valtebex,
        _ => ColorGradient.Jet
    };
}
