/*
 * Draws a plot onto a SkiaSharp surface through a chain of coordinate spaces. Data values are
 * normalized per axis, mapped to view space by Scale and Center, then mapped to canvas pixels
 * inside margins sized by the axis renderers. OnPaintSurface stores the canvas, image info and
 * plot, then draws the axes, the clipped data and the UI. The matrices and conversions read that
 * stored state.
 */
using SkiaSharp;
using Visualization.Data;
using Visualization.Extensions;
using Visualization.Plot.Axes;

namespace Visualization.Plot.Rendering;

public class PlotRenderer : IPlotRenderer
{
    public IAxisRenderer XAxisRenderer { get; set; }
    public IAxisRenderer YAxisRenderer { get; set; }
    public SKColor ClearColor { get; set; } = SKColors.White;


    public SKCanvas Canvas { get; set; }
    /// <summary>
    /// Both read the image info kept by the latest OnPaintSurface, so they stay zero until the
    /// first paint.
    /// </summary>
    public float Width { get => _info.Width; }
    public float Height { get => _info.Height; }
    public SKPaint DataLinePaint { get; set; } = new()
    {
        Color = SKColors.Black,
    };
    public Gradient DataGradient { get; set; } = ColorGradient.Turbo;
    public SKPaint LightLabelPaint { get; set; } = new()
    {
        Color = SKColors.Black,
    };
    public SKPaint DarkLabelPaint { get; set; } = new()
    {
        Color = SKColors.White,
    };
    /// <summary>
    /// Center is the normalized point shown at the middle of the view; Scale is its magnification
    /// around that point.
    /// </summary>
    public SKPoint Scale { get; set; } = new SKPoint(1, 1);
    public SKPoint Center { get; set; } = new SKPoint(0.5f, 0.5f);

    public PlotRenderer(IAxisRenderer xAxisRenderer, IAxisRenderer yAxisRenderer)
    {
        this.XAxisRenderer = xAxisRenderer;
        this.YAxisRenderer = yAxisRenderer;
    }

    public float BottomUISpace { get; set; } = 0;

    IPlotBase _plot;
    SKImageInfo _info;

    /// <summary>
    /// Used as four margin widths rather than a rectangle: left fits the Y axis, bottom fits the X
    /// axis plus BottomUISpace, right is a fixed 10 and top is 0.
    /// </summary>
    SKRect _viewMargin => new SKRect(YAxisRenderer.RequiredCanvasSize, 0, 10, XAxisRenderer.RequiredCanvasSize + BottomUISpace);

    public void OnPaintSurface(SKSurface surface, SKImageInfo info, IPlotBase plot)
    {
        Canvas = surface.Canvas;
        _info = info;
        _plot = plot;

        Canvas.Clear(ClearColor);

        DrawAxes();

        // Clip Canvas
        Canvas.Save();
        // Example: a 1000×600 surface with the Y axis needing 100, the X axis 80 and no bottom UI
        // space clips to left 100, top 0, right 990, bottom 520.
        Canvas.ClipRect(new SKRect(_viewMargin.Left, _viewMargin.Top, _info.Width - _viewMargin.Right, _info.Height - _viewMargin.Bottom), SKClipOperation.Intersect);

        // Draw plot inside the canvas clip region
        _plot.DrawData(this);
        Canvas.Restore();

        _plot.DrawUI(this);
    }

    /// <summary>
    /// Each axis renderer is bound to this renderer and its axis before its grid lines are
    /// computed. Minor lines of both axes are drawn before any labeled line, so major lines and
    /// labels sit on top.
    /// </summary>
    void DrawAxes()
    {
        if (_plot == null)
            return;

        XAxisRenderer.Draw(this, _plot.XAxis);
        YAxisRenderer.Draw(this, _plot.YAxis);

        var xGridLines = XAxisRenderer.GetGridLineDataValues();
        var yGridLines = YAxisRenderer.GetGridLineDataValues();

        // Draw Lines
        XAxisRenderer.DrawGridLines(xGridLines, false);
        YAxisRenderer.DrawGridLines(yGridLines, false);

        // Draw Labels
        XAxisRenderer.DrawGridLines(xGridLines, true);
        YAxisRenderer.DrawGridLines(yGridLines, true);

        // Draw Axis names
        XAxisRenderer.DrawAxisName();
        YAxisRenderer.DrawAxisName();
    }
    public void DrawLineData(SKPoint a, SKPoint b)
    {
        DrawLineNorm(DataToNorm(a), DataToNorm(b), DataLinePaint);
    }
    protected void DrawLineNorm(SKPoint a, SKPoint b, SKPaint paint)
    {
        DrawLineView(NormToView.MapPoint(a), NormToView.MapPoint(b), paint);
    }
    protected void DrawLineView(SKPoint a, SKPoint b, SKPaint paint)
    {
        Canvas.DrawLine(ViewToCanvas.MapPoint(a), ViewToCanvas.MapPoint(b), paint);
    }
    public void DrawLineCanvas(SKPoint a, SKPoint b, SKPaint paint)
    {
        Canvas.DrawLine(a, b, paint);
    }
    public void DrawPixmap(SKPixmap pixmap, SKRect dataRect, float rotationDegrees = 0, float scaleX = 1, float scaleY = 1)
    {
        SKRect normRect = DataToNorm(dataRect);
        SKRect sourceRectCanvas = NormToCanvas.MapRect(normRect);
        // MapRect sorts the rect, so an image whose top edge maps below its bottom edge is mirrored
        // about the rect's middle.
        float flipY = NormToCanvas.MapValue(normRect.Top, Orientation.Vertical) > NormToCanvas.MapValue(normRect.Bottom, Orientation.Vertical) ? -1 : 1;

        // The flip, rotation and scale are undone by the Restore below.
        Canvas.Save();
        // The vertical flip is about the rect's centre, so it mirrors the image in place.
        Canvas.Scale(1, flipY, sourceRectCanvas.MidX, sourceRectCanvas.MidY);
        Canvas.RotateDegrees(rotationDegrees);
        Canvas.Scale(scaleX, scaleY);

        using SKImage image = SKImage.FromPixels(pixmap);
        Canvas.DrawImage(image, Canvas.TotalMatrix.Invert().MapRect(sourceRectCanvas));
        Canvas.Restore();
    }

    //Matrices
    public SKMatrix NormToView
    {
        get
        {
            // A normalized value n maps to n·Scale + 0.5 − Center·Scale. With Scale 2 and Center
            // 0.5, n = 0.25 gives 0 and n = 0.75 gives 1, so half the range fills the view. Persp2
            // is set to 1 because the matrix is built field by field.
            return new SKMatrix
            {
                ScaleX = Scale.X,
                TransX = 0.5f - Center.X * Scale.X,

                ScaleY = Scale.Y,
                TransY = 0.5f - Center.Y * Scale.Y,
                Persp2 = 1
            };
        }
    }
    public SKMatrix ViewToNorm => NormToView.InvertScaleTrans();

    public SKMatrix ViewToCanvas
    {
        get
        {
            // The negative Y scale makes view Y point upward: with height 600 and margins top 0,
            // bottom 80, view 0 maps to pixel 520 and view 1 to pixel 0.
            return new SKMatrix
            {
                ScaleX = _info.Width - _viewMargin.Left - _viewMargin.Right,
                TransX = _viewMargin.Left,

                ScaleY = -(_info.Height - _viewMargin.Top - _viewMargin.Bottom),
                TransY = _info.Height - _viewMargin.Bottom,
                Persp2 = 1,
            };
        }
    }
    public SKMatrix CanvasToView => ViewToCanvas.InvertScaleTrans();


    /// <summary>
    /// PostConcat applies NormToView first and ViewToCanvas second; CanvasToNorm runs the reverse
    /// steps in reverse order.
    /// </summary>
    public SKMatrix NormToCanvas => NormToView.PostConcat(ViewToCanvas);
    public SKMatrix CanvasToNorm => CanvasToView.PostConcat(ViewToNorm);

    public SKPoint DataToNorm(SKPoint point)
    {
        return new SKPoint(_plot.XAxis.Normalize(point.X), _plot.YAxis.Normalize(point.Y));
    }
    public SKRect DataToNorm(SKRect rect)
    {
        // Left and Right are normalized on the X axis, Top and Bottom on the Y axis, with no
        // reordering of edges.
        return new SKRect(_plot.XAxis.Normalize(rect.Left), _plot.YAxis.Normalize(rect.Top), _plot.XAxis.Normalize(rect.Right), _plot.YAxis.Normalize(rect.Bottom));
    }
    public SKPoint NormToData(SKPoint point)
    {
        return new SKPoint(_plot.XAxis.NormalizeInverse(point.X), _plot.YAxis.NormalizeInverse(point.Y));

    }
    public SKRect NormToData(SKRect rect)
    {
        return new SKRect(_plot.XAxis.NormalizeInverse(rect.Left), _plot.YAxis.NormalizeInverse(rect.Top), _plot.XAxis.NormalizeInverse(rect.Right), _plot.YAxis.NormalizeInverse(rect.Bottom));
    }

    /// <summary>
    /// Gets the distance of two points (regarding both axis) on the canvas
    /// </summary>
    /// <param name="dataPointA"></param>
    /// <param name="dataPointB"></param>
    /// <returns></returns>
    public float CanvasDistance(SKPoint dataPointA, SKPoint dataPointB)
    {
        // Both points go through the full data-to-canvas chain, so the result is a straight-line
        // pixel distance over both axes.
        var pointA = NormToCanvas.MapPoint(DataToNorm(dataPointA));
        var pointB = NormToCanvas.MapPoint(DataToNorm(dataPointB));
        return SKPoint.Distance(pointA, pointB);
    }
    /// <summary>
    /// Check if the data point on both both axes is inside the view
    /// </summary>
    /// <param name="dataPoint"></param>
    /// <returns></returns>
    public bool InsideView(SKPoint dataPoint)
    {
        // Non-positive values on any logarithmic axis are ruled out first, so they never reach
        // Normalize.
        bool outsideLogScaleBounds = ((_plot.XAxis.ScaleType == ScaleType.Logarithmic && dataPoint.X <= 0) || (_plot.YAxis.ScaleType == ScaleType.Logarithmic && dataPoint.Y <= 0));
        if (outsideLogScaleBounds)
            return false;

        SKPoint viewPoint = NormToView.MapPoint(DataToNorm(dataPoint));
        // The bounds are inclusive: a point exactly on the view's edge counts as inside.
        return viewPoint.X >= 0 && viewPoint.Y >= 0 && viewPoint.X <= 1 && viewPoint.Y <= 1;
    }
    /// <summary>
    /// Check if the data point on the given axis is inside the view
    /// </summary>
    /// <param name="value"></param>
    /// <param name="axis"></param>
    /// <returns></returns>
    public bool InsideView(float value, Axis axis)
    {
        bool outsideLogScaleBounds = (axis.ScaleType == ScaleType.Logarithmic && value <= 0);
        if (outsideLogScaleBounds)
            return false;
        // The value is normalized on its axis and mapped into the view, which spans 0 to 1.
        float v = NormToView.MapValue(axis.Normalize(value), axis.Orientation);
        return v >= 0 && v <= 1;
    }
}
