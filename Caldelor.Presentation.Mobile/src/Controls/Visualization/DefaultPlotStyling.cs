/*
 * Styles a plot renderer from the app's theme colors and user settings. It first sets localized
 * names on the shared Time, Frequency and Level quantities, which live on Quantities rather than
 * on the renderer. It then assigns the background, data line and gradient paints, and the axis
 * paints. The color map is read from settings on each call, so calling Apply again picks up a
 * changed setting.
 */
using SkiaSharp;
using Caldelor.Presentation.Mobile.Resources.Localization;
using Visualization.Data;
using static Visualization.Data.Quantities;
using Visualization.Plot;
using Visualization.Plot.Rendering;
using SkiaSharp.Views.Maui;
using Caldelor.Presentation.Mobile.Extensions;
using Caldelor.Business.Mobile.Settings;

namespace Caldelor.Presentation.Mobile.Controls.Visualization;

public class DefaultPlotStyling : IPlotStyling
{
    private readonly ISettings _settings;
    
    public DefaultPlotStyling(ISettings settings)
    {
        _settings = settings;
    }
    
    public void Apply(IPlotRenderer plotRenderer)
    {
        Time.Name = Localization.Visualization_Time;
        Frequency.Name = Localization.Visualization_Frequency;
        Level.Name = Localization.Visualization_SoundPressureLevel;
        
        plotRenderer.ClearColor = Helpers.ColorHelper.Background.ToSKColor();
        plotRenderer.DataLinePaint = new SKPaint() { Color = Helpers.ColorHelper.Primary.ToSKColor(), StrokeWidth = 6, IsStroke = true, StrokeCap = SKStrokeCap.Round, IsAntialias = true };
        var colors = new SKColor[] { Helpers.ColorHelper.PrimaryLight.ToSKColor(), Helpers.ColorHelper.Accent.ToSKColor() };
        // The gradient runs vertically from y=100 to y=600, going from PrimaryLight at 0 to Accent
        // at 1. Mirror mode reflects it outside that band, so the line's color follows its height.
        plotRenderer.DataLinePaint.Shader = SKShader.CreateLinearGradient(new SKPoint(0, 100), new SKPoint(0, 600), colors, new float[]{0, 1}, SKShaderTileMode.Mirror);
        plotRenderer.DataGradient = Extensions.ColorMapExtensions.ToGradient(_settings.ColorMap);

        // Both axes get these same paint instances, so editing one paint later restyles both axes.
        var axisTickPaint = new SKPaint { Color = Helpers.ColorHelper.PrimaryLightUnselected.ToSKColor(), IsStroke = true, StrokeWidth = 1, IsAntialias = true };
        var axisIntersectPaint = new SKPaint { Color = Helpers.ColorHelper.PrimaryLightUnselected.ToSKColor(), IsStroke = true, StrokeWidth = 4, IsAntialias = true };
        // Axis names use 34-point text, smaller than the 40-point tick labels.
        var axisLabelPaint = new SKPaint { Color = Helpers.ColorHelper.Text.ToSKColor(), TextSize = 34, IsAntialias = true };
        var axisTextPaint = new SKPaint { Color = Helpers.ColorHelper.Text.ToSKColor(), TextSize = 40, IsAntialias = true };

        // Configure style
        plotRenderer.XAxisRenderer.MinorLinePaint = axisTickPaint;
        plotRenderer.XAxisRenderer.MajorLinePaint = axisIntersectPaint;
        plotRenderer.XAxisRenderer.LabelPaint = axisTextPaint;
        plotRenderer.XAxisRenderer.NamePaint = axisLabelPaint;
        
        plotRenderer.YAxisRenderer.MinorLinePaint = axisTickPaint;
        plotRenderer.YAxisRenderer.MajorLinePaint = axisIntersectPaint;
        plotRenderer.YAxisRenderer.LabelPaint = axisTextPaint;
        plotRenderer.YAxisRenderer.NamePaint = axisLabelPaint;

        // Only the Y axis gets this spacing; the X axis keeps its renderer's own default.
        plotRenderer.YAxisRenderer.MinimumLabeledLineDistance = 100;
        
        // Light and dark labels share one paint, so label color does not change with the
        // background behind it.
        plotRenderer.LightLabelPaint = axisTextPaint;
        plotRenderer.DarkLabelPaint = axisTextPaint;
    }
}
