using System.Drawing;
using PointF = System.Drawing.PointF;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Caldelor.Business.Mobile.Enums;
using Caldelor.Business.Mobile.ViewModels;
using Caldelor.Presentation.Mobile.Helpers;
using Visualization.Data;
using Visualization.MAUI;
using Visualization.Plot;
using Visualization.Plot.Axes;

namespace Caldelor.Presentation.Mobile.Controls.Visualization;

/// <summary>
/// Chart control that keeps the last plotted spectrum and smooths each new reading by averaging it
/// with that stored point, per bin index.
/// </summary>
public class Spectrum : ContentView, IActivatableViewModel
{
    public static readonly BindableProperty SpectrumDataProperty =
        BindableProperty.Create(nameof(SpectrumData), typeof(PointF[]), typeof(Spectrum), default(PointF[]),
            BindingMode.TwoWay, propertyChanged: OnSpectrumDataChanged);

    public static readonly BindableProperty FrequencyScaleTypeProperty =
        BindableProperty.Create(nameof(FrequencyScaleType), typeof(FrequencyScale), typeof(Spectrum), default(FrequencyScale),
            BindingMode.TwoWay);

    public static readonly BindableProperty SampleRateProperty =
        BindableProperty.Create(nameof(SampleRate), typeof(int), typeof(Spectrum), 1, BindingMode.TwoWay);

    public static readonly BindableProperty FrequencyBinsProperty =
        BindableProperty.Create(nameof(FrequencyBins), typeof(int), typeof(Spectrum), 1, BindingMode.TwoWay);

    private GraphPlot? _graphPlot;

    private static void OnSpectrumDataChanged(BindableObject bindable, object oldValue, object newValue)
    {
        ((Spectrum) bindable).SpectrumDataUpdated();
    }
    
    //Method to set values if the data has changed
    public void SpectrumDataUpdated()
    {
        // Updates arriving while deactivated (no plot) or with no points are dropped; nothing is
        // buffered for later.
        if (SpectrumData == null || SpectrumData.Length == 0 || _graphPlot == null) return;

        // If no data is present, or the number of bins changed, set the initial data
        if(_graphPlot._data == null ||  _graphPlot._data.Length != SpectrumData.Length)
        {
            // The first reading, or one with another bin count, is plotted as-is, since there is
            // no previous level per bin to average with.
            _graphPlot.Data = SpectrumData.Select(p => new SkiaSharp.SKPoint(p.X, p.Y)).ToArray();
            return;
        }

        // The new array has as many points as the stored one.
        for (int i = 0; i < SpectrumData.Length; ++i)
        {
            // Frequency
            float f = SpectrumData[i].X;
            // Magnitude
            float m = SpectrumData[i].Y;
            
            // Update the level
            var lastPointLevel = _graphPlot._data[i].Y;
            // Non-finite stored levels (e.g. a silent bin at -infinity dB) would poison the mean,
            // so the new value replaces them. Example: stored 60, new 70 gives 65.
            float averageLevel = float.IsFinite(lastPointLevel) ? (m + lastPointLevel) / 2 : m;
            
            _graphPlot._data[i] = new SkiaSharp.SKPoint(f, averageLevel);
        }
        
        // Points are replaced in place, so the plot must be told explicitly to redraw.
        _graphPlot.DataChanged();
    }

    public PointF[] SpectrumData
    {
        get => (PointF[]) GetValue(SpectrumDataProperty);
        set => SetValue(SpectrumDataProperty, value);
    }
    
    public FrequencyScale FrequencyScaleType
    {
        get => (FrequencyScale) GetValue(FrequencyScaleTypeProperty);
        set => SetValue(FrequencyScaleTypeProperty, value);
    }
    
    public int SampleRate
    {
        get => (int) GetValue(SampleRateProperty);
        set => SetValue(SampleRateProperty, value);
    }
    
    public int FrequencyBins
    {
        get => (int) GetValue(FrequencyBinsProperty);
        set => SetValue(FrequencyBinsProperty, value);

    }
    
    public Spectrum()
    {
    }


    /// <summary>
    /// Reads FrequencyScaleType, SampleRate and FrequencyBins once, so changes to them after
    /// activation only take effect on the next activation.
    /// </summary>
    private void CreatePlot()
    {
        // Create the plot canvas (the control) and update its values
        MAUIPlotCanvas plotCanvas = ServiceHelper.Services!.GetService<MAUIPlotCanvas>()!;
        plotCanvas.Margin = 5;
        plotCanvas.Background = ColorHelper.Background;

        //Aktualisieren Sie das Inhaltselement des Steuerelements, um die PlotCanvas anzuzeigen.
        Background = ColorHelper.Background;
        Content = plotCanvas;
    
        // Set data to be displayed
        _graphPlot = new GraphPlot();
    
        // Config Y Axis
        _graphPlot.YAxis.Quantity = Quantities.Level;
        _graphPlot.YAxis.Unit = Units.Decibel;
        _graphPlot.YAxis.ScaleType = ScaleType.Linear;
        _graphPlot.YAxis.Minimum = 0;
        _graphPlot.YAxis.Maximum = 90;
    
        // Config X Axes
        _graphPlot.XAxis.Quantity = Quantities.Frequency;
        _graphPlot.XAxis.ScaleType = FrequencyScaleType == FrequencyScale.Logarithmic ? ScaleType.Logarithmic : ScaleType.Linear;
        // Integer division truncates. Example: 48000 / (1024 * 2) = 23 Hz. FrequencyBins of 0
        // would throw.
        int minFrequency = SampleRate / (FrequencyBins * 2); // minimize distortion: sample-rate / fft-length * 2
        // Example: 48000 Hz gives a 24000 Hz upper limit.
        int maxFrequency = SampleRate / 2; // Quantilkriterium - Nyquist: sample rate / 2
        _graphPlot.XAxis.Minimum = minFrequency;
        _graphPlot.XAxis.Maximum = maxFrequency;

        plotCanvas.Plot = _graphPlot;
        plotCanvas.PlotRenderer.XAxisRenderer.ShowLabelUnit = true;
    }

    public void OnActivate()
    {
        CreatePlot();
    }

    public void OnDeactivate()
    {
        // Dropping the plot makes later data updates no-ops until OnActivate rebuilds it.
        Content = null;
        _graphPlot = null;
    }
}
