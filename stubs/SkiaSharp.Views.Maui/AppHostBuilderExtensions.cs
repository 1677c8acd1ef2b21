// Stand-in for SkiaSharp.Views.Maui's AppHostBuilderExtensions: SKCanvasView needs no handler here.
using Microsoft.Maui.Hosting;

namespace SkiaSharp.Views.Maui.Controls.Hosting;

public static class AppHostBuilderExtensions
{
    public static MauiAppBuilder UseSkiaSharp(this MauiAppBuilder builder) => builder;
}
