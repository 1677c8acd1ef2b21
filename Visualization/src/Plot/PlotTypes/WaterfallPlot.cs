/*
 * Maps each appended frame of values through the Z axis range into a 256-entry color table and
 * packs the colors with red and blue swapped. The packed colors go into a ScrollingPixmap, which
 * DrawData draws rotated into the X/Y data rectangle. DrawUI adds a gradient legend labelled with
 * the Z axis limits.
 */
using SkiaSharp;
using System;
using System.Linq;
using Visualization.Data;
using Visualization.Extensions;
using Visualization.Plot.Axes;
using Visualization.Plot.Rendering;

namespace Visualization.Plot.PlotTypes
{
    public class WaterfallPlot : PlotBase
    {
        public Axis ZAxis { get; } = new Axis();
        public Gradient Gradient { get; set; } = ColorGradient.Turbo;
        public SKColor[] ColorMap { get; set; } = ColorGradient.CreateGradientColors(ColorGradient.Turbo);
        private ScrollingPixmap _scrollingPixmap;

        public WaterfallPlot(int frameSize, int frameCount, Gradient gradient)
        {
            Gradient = gradient;
            ColorMap = ColorGradient.CreateGradientColors(gradient);
            // The pixmap starts filled with the color for value 0; with the default Z range of 0.1
            // to 1, that value clamps to ColorMap[0].
            _scrollingPixmap = new ScrollingPixmap(frameSize, frameCount, (SKColor)ToBGR(ColorMapping(0)));
        }

        public float[] AppendData
        {
            set
            {
                // Each value becomes one packed pixel, so the array forms one frame; DataChanged
                // is then signalled.
                uint[] colors = value.Select(x => ToBGR(ColorMapping(x))).ToArray();
                _scrollingPixmap.Append(colors);
                DataChanged();
            }
        }

        public override void DrawData(IPlotRenderer renderer)
        {
            // Anti-clockwise rotation of 90 degrees
            // Vertical inversion to draw from bottom to top
            renderer.DrawPixmap(
                _scrollingPixmap,
                new SKRect(XAxis.Minimum, YAxis.Maximum, XAxis.Maximum, YAxis.Minimum),
                -90f, 1f, 1f);
        }

        public override void DrawUI(IPlotRenderer renderer)
        {
            float min = renderer.ViewToCanvas.MapValue(0, Orientation.Horizontal);
            float max = renderer.ViewToCanvas.MapValue(1, Orientation.Horizontal);

            using SKPaint linearGradientPaint = new()
            {
                Shader = SKShader.CreateLinearGradient(
                    new SKPoint(min, 0),
                    new SKPoint(max, 0),
                    renderer.DataGradient.Colors,
                    renderer.DataGradient.Positions,
                    SKShaderTileMode.Clamp)
            };
            // Disposing the paint leaves its shader, so the shader is released as well.
            using SKShader linearGradient = linearGradientPaint.Shader;

            int margin = 20;
            int rectHeight = 10;
            // Margin and bar height are taken off first, then a third goes to the bar and the rest
            // to text: BottomUISpace 80 leaves 50, a bar of about 16.7 and 33.3 for labels.
            float uiSpace = renderer.BottomUISpace - margin - rectHeight;
            float percentageHeight = uiSpace / 3;
            float textWithMargin = uiSpace - percentageHeight;

            renderer.Canvas.DrawRoundRect(
                min, renderer.Height - renderer.BottomUISpace + margin, max - min, percentageHeight, 4f, 4f, linearGradientPaint);

            string minLabel = ZAxis.Minimum.ToString() + " " + ZAxis.Unit.Abbreviation;
            string maxLabel = ZAxis.Maximum.ToString() + " " + ZAxis.Unit.Abbreviation;

            renderer.DataGradient.Colors.First().ToHsl(out _, out _, out float minL);
            renderer.DataGradient.Colors.Last().ToHsl(out _, out _, out float maxL);
            
            // ToHsl lightness runs from 0 to 100, so a dark gradient end gets the light label
            // paint and a bright end gets the dark one.
            SKPaint minLabelPaint = minL < 50 ? renderer.LightLabelPaint : renderer.DarkLabelPaint;
            SKPaint maxLabelPaint = maxL < 50 ? renderer.LightLabelPaint : renderer.DarkLabelPaint;

            renderer.Canvas.DrawText(minLabel, new SKPoint(min, renderer.Height - textWithMargin + minLabelPaint.TextSize), minLabelPaint);
            renderer.Canvas.DrawText(maxLabel, new SKPoint(max - maxLabelPaint.MeasureText(maxLabel), renderer.Height - textWithMargin + maxLabelPaint.TextSize), maxLabelPaint);
        }

        private SKColor ColorMapping(float value)
        {
            float range = ZAxis.RangeSize;
            // A zero Z range gives index 0 rather than dividing by zero. With Minimum 0 and
            // Maximum 100, value 50 gives 127.5, truncated to 127; out-of-range values clamp to 0
            // or 255.
            float normalized = range == 0 ? 0 : (value - ZAxis.Minimum) / range;
            int index = (int)Math.Max(0, Math.Min(byte.MaxValue, normalized * byte.MaxValue));
            return ColorMap[index];
        }

        /// <summary>
        /// Swaps red and blue; the three-argument constructor makes alpha 255.
        /// </summary>
        private uint ToBGR(SKColor color) => (uint)new SKColor(color.Blue, color.Green, color.Red);
    }
}
