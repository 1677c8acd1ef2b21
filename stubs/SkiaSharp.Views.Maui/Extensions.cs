// Stand-in for SkiaSharp.Views.Maui's Extensions: MAUI colour to Skia colour.
namespace SkiaSharp.Views.Maui;

public static class Extensions
{
    public static SKColor ToSKColor(this Microsoft.Maui.Graphics.Color color) =>
        new((byte)(color.Red * 255), (byte)(color.Green * 255), (byte)(color.Blue * 255), (byte)(color.Alpha * 255));
}
