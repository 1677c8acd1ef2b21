/*
 * Live spectrogram drawn as a waterfall plot over a fixed time window. The plot exists only
 * between OnActivate and OnDeactivate: activation builds the canvas and WaterfallPlot from
 * SampleRate, Interval, FrequencyBins, Seconds and ColorMap, and deactivation drops both. While it
 * is active, each new SpectrogramData array is cut to FrequencyBins levels and pushed as one new
 * row. Those settings are read only when the plot is built, so changing them takes effect at the
 * next activation.
 */
using System.Drawing;
using PointF = System.Drawing.PointF;
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.DependencyInjection;
using Caldelor.Business.Mobile.Enums;
using Caldelor.Business.Mobile.ViewModels;
using Caldelor.Presentation.Mobile.Extensions;
using Caldelor.Presentation.Mobile.Helpers;
using Visualization.MAUI;
using Visualization.Plot.PlotTypes;

namespace Caldelor.Presentation.Mobile.Controls.Visualization;

public class Spectrogram : ContentView, IActivatableViewModel
{
    /// <summary>
    /// The change callback fires only when the value differs, so each frame must arrive as a new
    /// array rather than the same array refilled.
    /// </summary>
    public static readonly BindableProperty SpectrogramDataProperty =
        BindableProperty.Create(nameof(SpectrogramData), typeof(PointF[]), typeof(Spectrogram), null, BindingMode.TwoWay,
            propertyChanged: OnSpectrogramDataChanged);

    public static readonly BindableProperty SampleRateProperty =
        BindableProperty.Create(nameof(SampleRate), typeof(int), typeof(Spectrogram), 1, BindingMode.OneWay);

    public static readonly BindableProperty IntervalProperty =
        BindableProperty.Create(nameof(Interval), typeof(int), typeof(Spectrogram), 1, BindingMode.OneWay);

    public static readonly BindableProperty FrequencyBinsProperty =
        BindableProperty.Create(nameof(FrequencyBins), typeof(int), typeof(Spectrogram), 1, BindingMode.OneWay);

    public static readonly BindableProperty SecondsProperty =
        BindableProperty.Create(nameof(Seconds), typeof(float), typeof(Spectrogram), 1f, BindingMode.OneWay);

    public static readonly BindableProperty ColorMapProperty =
        BindableProperty.Create(nameof(ColorMap), typeof(ColorMap), typeof(Spectrogram), ColorMap.Jet, BindingMode.OneWay);

    private WaterfallPlot _waterfallPlot;

    private static void OnSpectrogramDataChanged(BindableObject bindable, object oldValue, object newValue)
    {
        ((Spectrogram)bindable).SpectrogramDataUpdated();
    }

    public void SpectrogramDataUpdated()
    {
        if (_waterfallPlot == null)
        {
            return;
        }

        // Only Y is kept and X is dropped. With FrequencyBins 512 and a 1024-point frame, the
        // first 512 Y values form the row; a frame shorter than FrequencyBins yields a shorter
        // row.
        _waterfallPlot.AppendData = SpectrogramData.Take(FrequencyBins)
            .Select(x => x.Y)
            .ToArray();
    }

    public PointF[] SpectrogramData
    {
        get => (PointF[])GetValue(SpectrogramDataProperty);
        set => SetValue(SpectrogramDataProperty, value);
    }

    public int SampleRate
    {
        get => (int)GetValue(SampleRateProperty);
        set => SetValue(SampleRateProperty, value);
    }

    public int Interval
    {
        get => (int)GetValue(IntervalProperty);
        set => SetValue(IntervalProperty, value);
    }

    public int FrequencyBins
    {
        get => (int)GetValue(FrequencyBinsProperty);
        set => SetValue(FrequencyBinsProperty, value);
    }

    public float Seconds
    {
        get => (float)GetValue(SecondsProperty);
        set => SetValue(SecondsProperty, value);
    }

    public ColorMap ColorMap
    {
        get => (ColorMap)GetValue(ColorMapProperty);
        set => SetValue(ColorMapProperty, value);
    }

    public Spectrogram()
    {
    }

    private void CreatePlot()
    {
        // The canvas comes from the app's service container on each activation and becomes this
        // view's Content.
        var mauiPlot = ServiceHelper.Services.GetService<MAUIPlotCanvas>();
        mauiPlot.Margin = new Thickness(5, 5, 30, 5);
        mauiPlot.Background = ColorHelper.Background;
        Content = mauiPlot;
        Padding = 0;

        // Integer division: SampleRate 48000 with Interval 4800 gives 10 rows per second. An
        // Interval of 0 throws DivideByZeroException, and an Interval above SampleRate gives 0.
        int samplesPerSecond = SampleRate / Interval;
        // The product is truncated: 2.9 seconds at 10 samples per second gives a 29-row buffer.
        int bufferSize = (int)(Seconds * samplesPerSecond);

        // Frequency runs from 0 to half the sample rate, the Nyquist limit, computed with integer
        // division (44100 gives 22050). Time runs from -Seconds to 0, and levels are mapped onto a
        // fixed 0 to 90 dB range.
        _waterfallPlot = new WaterfallPlot(FrequencyBins, bufferSize, ColorMap.ToGradient())
        {
            YAxis =
            {
                Quantity = global::Visualization.Data.Quantities.Frequency,
                ScaleType = global::Visualization.Plot.Axes.ScaleType.Linear,
                Minimum = 0f,
                Maximum = SampleRate / 2
            },
            XAxis =
            {
                Quantity = global::Visualization.Data.Quantities.Time,
                ScaleType = global::Visualization.Plot.Axes.ScaleType.Linear,
                Minimum = -Seconds,
                Maximum = 0f
            },
            ZAxis =
            {
                Quantity = global::Visualization.Data.Quantities.Level,
                Unit = global::Visualization.Data.Units.Decibel,
                ScaleType = global::Visualization.Plot.Axes.ScaleType.Linear,
                Minimum = 0f,
                Maximum = 90f
            }
        };

        mauiPlot.Plot = _waterfallPlot;
        mauiPlot.PlotRenderer.YAxisRenderer.ShowLabelUnit = false;
        mauiPlot.PlotRenderer.YAxisRenderer.LabelMetricOrder = 3;
        mauiPlot.PlotRenderer.YAxisRenderer.MaxHorizontalLabeledTextWidth = 80f;
        mauiPlot.PlotRenderer.YAxisRenderer.MinimumLabeledLineDistance = 150f;
        mauiPlot.PlotRenderer.XAxisRenderer.ShowLabelUnit = false;
        mauiPlot.PlotRenderer.BottomUISpace = 92f;
    }

    public void OnActivate()
    {
        // Each activation builds a new plot, so rows received before a deactivation are not kept.
        CreatePlot();
    }

    public void OnDeactivate()
    {
        Content = null;
        // Nulling the field makes later SpectrogramData changes return early until the next
        // activation.
        _waterfallPlot = null;
    }
}
