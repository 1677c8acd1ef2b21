/*
 * A SkiaSharp canvas view for MAUI that draws an IPlotBase through an IPlotRenderer and turns
 * touch gestures into renderer view changes. Plot data-change events and the gesture handlers call
 * InvalidateSurface, and the PaintSurface handler then passes the surface, its info and the
 * current plot to the renderer. Panning moves Center, pinching changes Scale, and a double tap
 * resets both, so the renderer holds the view state that every handler reads and writes.
 */
using SkiaSharp;
using SkiaSharp.Views.Maui.Controls;
using Visualization.Plot;
using Visualization.Plot.Rendering;

namespace Visualization.MAUI;

public class MAUIPlotCanvas : SKCanvasView, IPlotCanvas
{
    private IPlotBase _plot;
    public IPlotRenderer PlotRenderer { get; }

    public IPlotBase Plot
    {
        get => _plot;
        set
        {
            if (_plot != null)
                _plot.DataChangedEvent -= OnPlotDataChanged;
            _plot = value;
            // The replaced plot's handler is removed first, so each plot holds one; a null value
            // throws here.
            _plot.DataChangedEvent += OnPlotDataChanged;
        }
    }

    private void OnPlotDataChanged(object sender, EventArgs e) => InvalidateSurface();
    
    private bool IsPanning;
    private SKPoint prevPanPoint = SKPoint.Empty;
    
    public MAUIPlotCanvas(IPlotRenderer renderer, IPlotStyling plotStyling = null)
    {
        PlotRenderer = renderer;
        if (plotStyling != null)
            plotStyling.Apply(renderer);
        
        HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Fill;
        VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Fill;
        Margin = 0;

        // Plot is read at paint time, so a plot assigned later is drawn without re-subscribing.
        PaintSurface += (sender, e) => PlotRenderer.OnPaintSurface(e.Surface, e.Info, Plot);

        var pinchGesture = new Microsoft.Maui.Controls.PinchGestureRecognizer();
        GestureRecognizers.Add(pinchGesture);
        pinchGesture.PinchUpdated += ScaleEvent;
        
        var pan = new Microsoft.Maui.Controls.PanGestureRecognizer();
        GestureRecognizers.Add(pan);
        pan.PanUpdated += PanEvent;

        var clickGesture = new Microsoft.Maui.Controls.TapGestureRecognizer();
        GestureRecognizers.Add(clickGesture);
        clickGesture.NumberOfTapsRequired = 2;
        clickGesture.Tapped += ClickEvent;
    }
    
    private void PanEvent(object sender, Microsoft.Maui.Controls.PanUpdatedEventArgs e)
    {
        if (e.StatusType == Microsoft.Maui.GestureStatus.Started)
        {
            prevPanPoint = SKPoint.Empty;
            IsPanning = true;
        }

        if (e.StatusType == Microsoft.Maui.GestureStatus.Running)
        {
            // TotalX and TotalY are cumulative since the gesture began, amplified 2.5 times;
            // subtracting prevPanPoint below turns them into a per-update delta.
            SKPoint location = new SKPoint((float)-e.TotalX * 2.5f, (float)e.TotalY * 2.5f);
            // A Running update without a prior Started uses itself as the baseline, so its move is
            // zero.
            if (!IsPanning)
            {
                prevPanPoint = location;
                IsPanning = true;
            }

            SKPoint move = location - prevPanPoint;
            
            // Center is normalized to [0,1]: a move of 100 with Width 1000 and Scale.X 2 shifts it
            // by 0.05, and the result is clamped.
            float newX = Math.Max(0, Math.Min(1, PlotRenderer.Center.X + (move.X / PlotRenderer.Width / PlotRenderer.Scale.X)));
            float newY = Math.Max(0, Math.Min(1, PlotRenderer.Center.Y + (move.Y / PlotRenderer.Height / PlotRenderer.Scale.Y)));
            PlotRenderer.Center = new SKPoint(newX, newY);

            InvalidateSurface();
            
            prevPanPoint = location;
        }

        if (e.StatusType == Microsoft.Maui.GestureStatus.Completed)
            IsPanning = false;
    }


    private void ScaleEvent(object sender, Microsoft.Maui.Controls.PinchGestureUpdatedEventArgs e)
    {
        // Pinch factors multiply the current scale, with X kept in [0.5,1000]; Y follows only 30%
        // of the change (e.Scale 2 gives 1.3 times) and stays in [0.5,10].
        float newX = (float)Math.Min(1000, Math.Max(0.5, PlotRenderer.Scale.X * e.Scale));
        float newY = (float)Math.Min(10, Math.Max(0.5, PlotRenderer.Scale.Y * (0.7f + 0.3f * e.Scale)));
        
        PlotRenderer.Scale = new SKPoint(newX, newY);
        InvalidateSurface();
    }
    
    private void ClickEvent(object sender, EventArgs e)
    {
        PlotRenderer.Scale = new SKPoint(1, 1);
        PlotRenderer.Center = new SKPoint(0.5f, 0.5f);
        InvalidateSurface();
    }
}
