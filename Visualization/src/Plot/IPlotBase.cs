/*
 * Contract for a plot: its two axes, change notification, and separate drawing of data and
 * surrounding UI.
 */
using System;
using Visualization.Plot.Axes;
using Visualization.Plot.Rendering;

namespace Visualization.Plot
{
    public interface IPlotBase
    {
        Axis XAxis { get; }
        Axis YAxis { get; }

        event EventHandler DataChangedEvent;
        void DataChanged();

        void DrawData(IPlotRenderer renderer);
        void DrawUI(IPlotRenderer renderer);
    }
}
