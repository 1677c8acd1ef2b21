/*
 * Builds color gradients from evenly spaced color stops and expands them into 256-entry lookup
 * tables by linear interpolation between neighbouring stops. CreateGradient assigns the positions.
 * CreateGradientColors walks the table once with a single advancing segment index, and
 * SKColorExtensions.Interpolate blends each entry. The preset gradients are built once, when the
 * class is first used.
 */
using SkiaSharp;
using System;
using System.Runtime.CompilerServices;
using Visualization.Extensions;

namespace Visualization.Data
{
    /// <summary>
    /// Holds parallel arrays: Colors[i] sits at Positions[i], a fraction from 0 to 1, and
    /// CreateGradientColors requires both arrays to have equal lengths.
    /// </summary>
    public struct Gradient()
    {
        public SKColor[] Colors;
        public float[] Positions;
    }

    public static class ColorGradient
    {
        public static Gradient CreateGradient(SKColor[] colors)
        {
            float[] stops = new float[colors.Length];
            for (int i = 0; i < stops.Length; i++)
            {
                // Spaces the stops evenly, so 5 colors give positions 0, 0.25, 0.5, 0.75 and 1.
                stops[i] = (float)i / (stops.Length - 1);
            }

            return new Gradient
            {
                Colors = colors,
                Positions = stops
            };
        }

        public static SKColor[] CreateGradientColors(SKColor[] colors)
        {
            return CreateGradientColors(CreateGradient(colors));
        }

        public static SKColor[] CreateGradientColors(Gradient gradient)
        {
            if (gradient.Colors.Length != gradient.Positions.Length)
            {
                throw new ArgumentException("colors and positions should have the same number of elements");
            }

            // There are 256 entries so that a value scaled to 0..255, as
            // WaterfallPlot.ColorMapping does, indexes the table directly.
            SKColor[] colorMap = new SKColor[256];
            int fromIndex = 0;
            for (int i = 0; i < 256; i++)
            {
                double progress = i / 255.0;
                // Moves to the next segment once progress passes that segment's end stop. A
                // progress exactly on a stop stays in the earlier segment with progressInRange 1.
                // For Turbo's nine stops spaced 0.125 apart, i = 32 gives progress 0.1255, so
                // fromIndex becomes 1.
                if (progress > gradient.Positions[fromIndex + 1])
                {
                    fromIndex++;
                }

                float range = gradient.Positions[fromIndex + 1] - gradient.Positions[fromIndex];
                SKColor fromColor = gradient.Colors[fromIndex];
                SKColor toColor = gradient.Colors[fromIndex + 1];
                // This is the fraction within the current segment: i = 32 in Turbo gives (0.1255 -
                // 0.125) / 0.125, about 0.004.
                float progressInRange = (float)(progress - gradient.Positions[fromIndex]) / range;
                colorMap[i] = fromColor.Interpolate(toColor, progressInRange);
            }

            return colorMap;
        }

        /// <summary>
        /// Nine stops, so the positions fall at multiples of 0.125.
        /// </summary>
        public static Gradient Turbo = CreateGradient(
        [
            SKColor.Parse("#331b3d"),
            SKColor.Parse("#4d6edf"),
            SKColor.Parse("#3cb9e9"),
            SKColor.Parse("#45ee9a"),
            SKColor.Parse("#a3fa51"),
            SKColor.Parse("#ebce4c"),
            SKColor.Parse("#f78136"),
            SKColor.Parse("#ce3a20"),
            SKColor.Parse("#951d16"),
        ]);

        public static Gradient Jet = CreateGradient(
        [
            SKColor.Parse("#003DFE"),
            SKColor.Parse("#00DFF1"),
            SKColor.Parse("#7CFB7A"),
            SKColor.Parse("#FFF300"),
            SKColor.Parse("#FFD005"),
            SKColor.Parse("#FD7404"),
            SKColor.Parse("#F70603"),
        ]);

        public static Gradient Cool = CreateGradient(
        [
           SKColor.Parse("#9980F2"),
           SKColor.Parse("#4DA0FA"),
           SKColor.Parse("#40D0DB"),
           SKColor.Parse("#58F7AC"),
           SKColor.Parse("#7AF07E")
        ]);

        public static Gradient Magma = CreateGradient(
        [
            SKColor.Parse("#07090B"),
            SKColor.Parse("#2B5DC8"),
            SKColor.Parse("#A653EE"),
            SKColor.Parse("#E37EC8"),
            SKColor.Parse("#F8CC94"),
        ]);

        public static Gradient Grey = CreateGradient(
        [
            SKColor.Parse("#020202"),
            SKColor.Parse("#FFFFFF")
        ]);

        public static Gradient Valtebex = CreateGradient(
        [
            SKColor.Parse("#1750A6"),
            SKColor.Parse("#8F4BC5"),
            SKColor.Parse("#D73EB1"),
            SKColor.Parse("#F56BC3")
        ]);

        public static Gradient Oorzaak = CreateGradient(
        [
            SKColor.Parse("#FFFFFF"),
            SKColor.Parse("#eb9fa5"),
            SKColor.Parse("#db545d"),
            SKColor.Parse("#9b3697"),
            SKColor.Parse("#2c60ba"),
        ]);
    }
}
