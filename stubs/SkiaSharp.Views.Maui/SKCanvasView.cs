// Stand-in for SkiaSharp.Views.Maui's SKCanvasView: with no screen, InvalidateSurface paints at once into an
// offscreen surface and keeps the result in LastImage for whoever wants to look at it (e.g. save it as PNG).
namespace SkiaSharp.Views.Maui.Controls;

public class SKCanvasView : View
{
    /// <summary>
    /// Pixels per view unit, as on a typical phone screen.
    /// </summary>
    const double Density = 3;
    /// <summary>
    /// View size used while the view has not been laid out (no screen): a phone-wide plot area.
    /// </summary>
    const double DefaultWidth = 360, DefaultHeight = 240;

    public event EventHandler<SKPaintSurfaceEventArgs>? PaintSurface;

    /// <summary>
    /// The image painted by the last InvalidateSurface; null before the first.
    /// </summary>
    public SKImage? LastImage { get; private set; }

    public void InvalidateSurface()
    {
        var info = new SKImageInfo(
            (int)((Width > 0 ? Width : DefaultWidth) * Density),
            (int)((Height > 0 ? Height : DefaultHeight) * Density));
        using var surface = SKSurface.Create(info);
        PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface, info));
        LastImage = surface.Snapshot();
    }
}
