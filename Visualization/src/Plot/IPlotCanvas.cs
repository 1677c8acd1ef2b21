/*
 * Pairs a renderer with the plot it draws, which may be unset.
 */
using Visualization.Plot.Rendering;

namespace Visualization.Plot
{
    public interface IPlotCanvas
    {
        IPlotRenderer PlotRenderer { get; }
        IPlotBase? Plot { get; set; }
    }
}
