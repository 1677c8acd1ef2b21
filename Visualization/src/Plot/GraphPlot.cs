using SkiaSharp;
using Visualization.Extensions;
using Visualization.Plot.Axes;
using Visualization.Plot.Rendering;

namespace Visualization.Plot;

public class GraphPlot : PlotBase
{
    //Fields
    public SKPoint[] _data = new SKPoint[0];
    public SKPoint[] Data
    {
        private get
        {
            return _data;
        }
        set
        {
            // Assigning the array raises DataChangedEvent, but changing elements inside the same
            // array does not.
            _data = value;
            this.DataChanged();
        }
    }
    public float MinimumPixelDistance = 3;

    // Overrides
    public override void DrawData(IPlotRenderer renderer)
    {
        // A single point that the start index skips leaves nothing to draw.
        if (this.Data == null || this.Data.Length == 0 || this.Data.Length == this.GetStartXIndex())
            return;

        // A distance of zero draws every segment; any other value merges points closer than that
        // many canvas pixels.
        if (MinimumPixelDistance == 0)
            this.DrawGraphPlot(renderer);
        else
            this.DrawAveragedGraphPlot(renderer);
    }

    private void DrawGraphPlot(IPlotRenderer renderer)
    {
        int xMinIndex = this.GetStartXIndex();
        // The start index skips a leading non-positive X on a logarithmic axis, where it cannot be
        // normalized.
        SKPoint prev = this.Data[xMinIndex];

        for (int i = xMinIndex + 1; i < this.Data.Length; i++)
        {
            renderer.DrawLineData(prev, this.Data[i]);
            prev = this.Data[i];
        }
    }

    private void DrawAveragedGraphPlot(IPlotRenderer renderer)
    {
        int xMinIndex = this.GetStartXIndex();
        SKPoint prev = this.Data[xMinIndex];
        // Sum and count of the Y values merged since the last drawn point, and the X of the last
        // one merged.
        float averagedYSum = 0;
        int averagedCount = 0;
        float averagedLastX = 0;

        for (int i = xMinIndex + 1; i < this.Data.Length; i++)
        {
            // Skip plotting if the point is outside the view
            if (!renderer.XAxisRenderer.InsideView(this.Data[i].X))
                continue;

            // If points are within MinimumPixelDistance, average them
            if (renderer.XAxisRenderer.CanvasDistance(this.Data[i].X, prev.X) < MinimumPixelDistance)
            {
                averagedYSum += this.Data[i].Y;
                averagedCount++;
                averagedLastX = this.Data[i].X;
            }
            else
            {
                if (averagedCount > 0)
                {
                    // Smooth the averaged point with the new point
                    averagedYSum += this.Data[i].Y;
                    averagedCount++;
                    // The merged point sits at the X of the closing sample, with the mean Y:
                    // merging 2, 4 and a closing 6 gives Y = 4.
                    SKPoint smoothedPrev = new SKPoint(this.Data[i].X, averagedYSum / averagedCount);
                    renderer.DrawLineData(prev, smoothedPrev);
                    prev = smoothedPrev;
                    averagedYSum = 0;
                    averagedCount = 0;
                }
                else
                {
                    renderer.DrawLineData(prev, this.Data[i]);
                    prev = this.Data[i];
                }
            }
        }
        // A group still merging when the data ends has no closing sample, so it is drawn at the
        // X of its last sample.
        if (averagedCount > 0)
            renderer.DrawLineData(prev, new SKPoint(averagedLastX, averagedYSum / averagedCount));
    }

    private int GetStartXIndex()
    {
        // Only index 0 is checked, so any later non-positive X is still drawn.
        return this.XAxis.ScaleType == ScaleType.Logarithmic && this.Data[0].X <= 0f ? 1 : 0;
    }

    public override void DrawUI(IPlotRenderer renderer)
    {
    }
}
