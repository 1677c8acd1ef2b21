using SkiaSharp;
using Visualization.Data;
using Visualization.MAUI;
using Visualization.Plot;
using Visualization.Plot.Axes;
using Visualization.Plot.PlotTypes;
using Visualization.Plot.Rendering;

namespace Caldelor.Tests.Plot;

public class PlotCanvasTests
{
    static MAUIPlotCanvas NewCanvas() => new(new PlotRenderer(new AxisRenderer(), new AxisRenderer()));

    /// <summary>
    /// Colour of the last painted image at a point given in view coordinates (0..1 across the plot area).
    /// </summary>
    static SKColor ViewPixel(MAUIPlotCanvas canvas, SKBitmap image, float x, float y)
    {
        var p = canvas.PlotRenderer.ViewToCanvas.MapPoint(new SKPoint(x, y));
        return image.GetPixel((int)p.X, (int)p.Y);
    }

    [Fact]
    public void GraphPlotDrawsItsDataLineInsideTheAxes()
    {
        var canvas = NewCanvas();
        canvas.PlotRenderer.DataLinePaint = new SKPaint { Color = SKColors.Red, StrokeWidth = 6, IsStroke = true };
        var plot = new GraphPlot();
        plot.XAxis.Minimum = plot.YAxis.Minimum = 0;
        plot.XAxis.Maximum = plot.YAxis.Maximum = 100;
        canvas.Plot = plot;

        // y = 1.5 x - 50 enters the plot through its bottom at x = 33.3; the part below must be clipped away.
        plot.Data = Enumerable.Range(0, 101).Select(x => new SKPoint(x, 1.5f * x - 50)).ToArray();

        using var image = SKBitmap.FromImage(canvas.LastImage);
        Assert.Equal(SKColors.Red, ViewPixel(canvas, image, 0.6f, 0.4f));
        Assert.Equal(SKColors.Red, ViewPixel(canvas, image, 0.9f, 0.85f));
        Assert.NotEqual(SKColors.Red, ViewPixel(canvas, image, 0.3f, 0.6f));

        var bottomLeft = canvas.PlotRenderer.ViewToCanvas.MapPoint(new SKPoint(0, 0));
        var topRight = canvas.PlotRenderer.ViewToCanvas.MapPoint(new SKPoint(1, 1));
        int outsideRed = 0, axisInk = 0;
        for (int y = 0; y < image.Height; y++)
            for (int x = 0; x < image.Width; x++)
            {
                var c = image.GetPixel(x, y);
                bool inside = x >= bottomLeft.X - 3 && x <= topRight.X + 3 && y >= topRight.Y - 3 && y <= bottomLeft.Y + 3;
                if (!inside && c == SKColors.Red) outsideRed++;
                if (x < bottomLeft.X && c != SKColors.White) axisInk++;
            }
        Assert.Equal(0, outsideRed);
        // The Y axis labels and name are painted left of the plot area.
        Assert.True(axisInk > 100);
    }

    [Fact]
    public void GraphPlotDrawsOnLogarithmicAxes()
    {
        var canvas = NewCanvas();
        var plot = new GraphPlot();
        plot.XAxis.ScaleType = plot.YAxis.ScaleType = ScaleType.Logarithmic;
        plot.YAxis.Minimum = 1;
        plot.YAxis.Maximum = 10;
        canvas.Plot = plot;

        // The one point lies at X = 0, which a logarithmic axis skips: nothing is left to draw.
        plot.Data = [new SKPoint(0, 5)];
        // One decade over the whole height leaves room for a labeled line at 3.
        Assert.Contains(new GridLine(3, true), canvas.PlotRenderer.YAxisRenderer.GetGridLineDataValues());
    }

    [Fact]
    public void PlotRendererMapsValuesAndPixmapsIntoTheView()
    {
        var renderer = new PlotRenderer(new AxisRenderer(), new AxisRenderer());
        var plot = new GraphPlot();
        plot.XAxis.Minimum = plot.YAxis.Minimum = 10;
        plot.XAxis.Maximum = plot.YAxis.Maximum = 100;
        Assert.True(renderer.InsideView(50, plot.XAxis));
        Assert.False(renderer.InsideView(0.5f, plot.XAxis));

        var info = new SKImageInfo(400, 300);
        using var surface = SKSurface.Create(info);
        renderer.OnPaintSurface(surface, info, plot);
        // A black row above a lime row.
        using var pixmap = new ScrollingPixmap(1, 2, SKColors.Black);
        pixmap.Append([(uint)SKColors.Lime]);
        renderer.DrawPixmap(pixmap, new SKRect(10, 100, 100, 10), -90, 1, 1);
        Assert.Equal(SKMatrix.Identity, surface.Canvas.TotalMatrix);

        // Top and bottom swapped (top at the minimum): the image is upside down.
        renderer.DrawPixmap(pixmap, new SKRect(10, 10, 100, 100), 0, 1, 1);
        using var snapshot = surface.Snapshot();
        using var image = SKBitmap.FromImage(snapshot);
        SKColor Pixel(float y) { var p = renderer.ViewToCanvas.MapPoint(new SKPoint(0.5f, y)); return image.GetPixel((int)p.X, (int)p.Y); }
        Assert.Equal((SKColors.Black, SKColors.Lime), (Pixel(0.25f), Pixel(0.75f)));
    }

    [Fact]
    public void ScrollingPixmapMirrorsRowsAppendedAcrossItsEnd()
    {
        using var pixmap = new ScrollingPixmap(1, 2, SKColors.Black);
        pixmap.Append([1]);
        pixmap.Append([2, 3]);
        pixmap.Append([4]);
        Assert.Equal([3u, 4u], pixmap.GetPixelSpan<uint>().ToArray());
    }

    [Fact]
    public void BelConvertsToDecibel() => Assert.Equal(30, Units.Bel.ConvertValue(3, Units.Decibel), 3);

    [Fact]
    public void WaterfallPlotScrollsFramesInTheirColours()
    {
        // Black and lime read the same whatever the red/blue channel order of the platform.
        var canvas = NewCanvas();
        var plot = new WaterfallPlot(4, 8, ColorGradient.CreateGradient([SKColors.Black, SKColors.Lime]));
        plot.XAxis.Minimum = -8;
        plot.XAxis.Maximum = 0;
        plot.YAxis.Minimum = plot.ZAxis.Minimum = 0;
        plot.YAxis.Maximum = 4;
        plot.ZAxis.Maximum = 1;
        canvas.Plot = plot;

        plot.AppendData = [1, 1, 1, 1];
        plot.AppendData = [1, 1, 1, 1];
        using (var image = SKBitmap.FromImage(canvas.LastImage))
        {
            // The newest two of eight frames fill the right quarter of the time axis.
            Assert.Equal(SKColors.Lime, ViewPixel(canvas, image, 0.9f, 0.5f));
            Assert.Equal(SKColors.Lime, ViewPixel(canvas, image, 0.8f, 0.5f));
            Assert.Equal(SKColors.Black, ViewPixel(canvas, image, 0.6f, 0.5f));
        }

        plot.AppendData = [0, 0, 0, 0];
        plot.AppendData = [0, 0, 1, 1];
        using (var image = SKBitmap.FromImage(canvas.LastImage))
        {
            // The lime frames moved a quarter to the left; the newest frame is loud in its upper two bins only.
            Assert.Equal(SKColors.Lime, ViewPixel(canvas, image, 0.6f, 0.5f));
            Assert.Equal(SKColors.Black, ViewPixel(canvas, image, 0.8f, 0.5f));
            Assert.Equal(SKColors.Lime, ViewPixel(canvas, image, 0.95f, 0.9f));
            Assert.Equal(SKColors.Black, ViewPixel(canvas, image, 0.95f, 0.1f));
        }
    }
}
