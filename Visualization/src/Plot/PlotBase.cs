/*
 * Abstract base for plots. It holds a horizontal X axis and a vertical Y axis and declares data
 * and UI drawing for subclasses. DataChanged raises DataChangedEvent to any subscribers.
 */
using SkiaSharp;
using Visualization.Extensions;
using Visualization.Plot.Axes;
using Visualization.Plot.Rendering;

namespace Visualization.Plot;

public abstract class PlotBase : IPlotBase
{
    // Events
    public event EventHandler DataChangedEvent;

    // Methods
    public abstract void DrawData(IPlotRenderer renderer);
    public abstract void DrawUI(IPlotRenderer renderer);

    public void DataChanged()
    {
        this.DataChangedEvent?.Invoke(this, EventArgs.Empty);
    }

    // Fields
    public Axis XAxis { get; } = new() { Orientation = Orientation.Horizontal };
    public Axis YAxis { get; } = new() { Orientation = Orientation.Vertical };

}
