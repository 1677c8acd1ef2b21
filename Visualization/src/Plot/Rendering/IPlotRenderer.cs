/*
 * Renderer contract shared by plots: it owns the SkiaSharp canvas, the label and data paints, the
 * axis renderers, and the matrices that convert between view, normalized, canvas and data
 * coordinates.
 */
using SkiaSharp;
using Visualization.Data;
using Visualization.Plot.Axes;
using Visualization.Plot.Rendering;
using Visualization.Extensions;

namespace Visualization.Plot.Rendering
{
    public interface IPlotRenderer
    {
        IAxisRenderer XAxisRenderer { get; }
        IAxisRenderer YAxisRenderer { get; }
        float Width { get; }
        float Height { get; }
        SKCanvas Canvas { get; set; }
        SKColor ClearColor { get; set; }

        SKPaint DataLinePaint { get; set; }
        /// <summary>
        /// WaterfallPlot draws its legend from this gradient, not from its own Gradient property.
        /// </summary>
        Gradient DataGradient { get; set; }
        SKPaint LightLabelPaint { get; set; }
        SKPaint DarkLabelPaint { get; set; }

        SKPoint Scale { get; set; }
        SKPoint Center { get; set; }
        /// <summary>
        /// Canvas height reserved below the plot; WaterfallPlot lays out its legend inside it.
        /// </summary>
        float BottomUISpace { get; set; }

        void OnPaintSurface(SKSurface surface, SKImageInfo info, IPlotBase plot);

        void DrawLineData(SKPoint dataPointA, SKPoint dataPointB);
        void DrawPixmap(SKPixmap pixmap, SKRect dataRect, float rotationDegrees, float scaleX, float scaleY);
        void DrawLineCanvas(SKPoint canvasPointA, SKPoint canvasPointB, SKPaint paint);
        bool InsideView(SKPoint dataPoint);
        float CanvasDistance(SKPoint dataPointA, SKPoint dataPointB);

        // View <-> Normalized <-> Canvas <-> Data
        SKMatrix NormToView { get; }
        SKMatrix ViewToNorm { get; }
        /// <summary>
        /// WaterfallPlot maps view X values 0 and 1 through this matrix to find the canvas span of
        /// its legend.
        /// </summary>
        SKMatrix ViewToCanvas { get; }
        SKMatrix CanvasToView { get; }
        SKMatrix NormToCanvas { get; }
        SKMatrix CanvasToNorm { get; }
        SKPoint DataToNorm(SKPoint dataPoint);
        SKPoint NormToData(SKPoint normPoint);
    }
}
