// Stand-in for SkiaSharp.Views.Maui's SKPaintSurfaceEventArgs: the surface to paint and its size and format.
namespace SkiaSharp.Views.Maui;

public class SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info) : EventArgs
{
    public SKSurface Surface { get; } = surface;
    public SKImageInfo Info { get; } = info;
}
