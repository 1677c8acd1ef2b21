/*
 * Callback signature that receives a SkiaSharp surface and its image info.
 */
using SkiaSharp;

namespace Visualization.Plot.Rendering
{
    public delegate void PaintSurfaceEventHandler(SKSurface surface, SKImageInfo info);
}
