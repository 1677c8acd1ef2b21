/*
 * Blends two colors channel by channel for gradient lookups.
 */
using SkiaSharp;
using System;
using System.Linq;

namespace Visualization.Extensions
{
    public static class SKColorExtensions
    {
        public static SKColor Interpolate(this SKColor from, SKColor to, float progress)
        {
            // The differences are signed ints so a channel can fall as well as rise; red going
            // from 200 to 0 at progress 0.25 gives 150.
            int dRed = to.Red - from.Red;
            int dGreen = to.Green - from.Green;
            int dBlue = to.Blue - from.Blue;
            int dAlpha = to.Alpha - from.Alpha;

            return new SKColor(
                ClampToByte(from.Red + dRed * progress),
                ClampToByte(from.Green + dGreen * progress),
                ClampToByte(from.Blue + dBlue * progress),
                ClampToByte(from.Alpha + dAlpha * progress)
                );
        }

        private static byte ClampToByte(float value)
        {
            // Clamps to 0..255, which also bounds progress outside 0..1; the cast drops the
            // fraction, so 100.7 becomes 100.
            return (byte)Math.Max(0, Math.Min(value, byte.MaxValue));
        }
    }
}
