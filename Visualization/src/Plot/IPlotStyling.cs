/*
 * A style that applies its settings to a given plot renderer.
 */
using Visualization.Plot.Rendering;

namespace Visualization.Plot
{
    public interface IPlotStyling
    {
        void Apply(IPlotRenderer renderer);
    }
}
