/*
 * Applies and inverts only the scale-and-translate part of a matrix along one axis, ignoring skew
 * and perspective.
 */
using SkiaSharp;
using Visualization.Plot.Axes;

namespace Visualization.Extensions
{
    public static class SKMatrixExtensions
    {
        public static float MapValue(this SKMatrix matrix, float value, Orientation orientation)
        {
            if (orientation.IsHorizontal())
            {
                return value * matrix.ScaleX + matrix.TransX;
            }
            else
            {
                return value * matrix.ScaleY + matrix.TransY;
            }
        }

        public static SKMatrix InvertScaleTrans(this SKMatrix matrix)
        {
            // Inverts x' = s·x + t as x = x'/s - t/s, so ScaleX 2 and TransX 10 map 30 back to 10.
            // Persp2 is set because a new SKMatrix starts all zero.
            return new SKMatrix
            {
                ScaleX = 1 / matrix.ScaleX,
                TransX = -matrix.TransX / matrix.ScaleX,
                ScaleY = 1 / matrix.ScaleY,
                TransY = -matrix.TransY / matrix.ScaleY,
                Persp2 = 1,
            };
        }
    }
}
