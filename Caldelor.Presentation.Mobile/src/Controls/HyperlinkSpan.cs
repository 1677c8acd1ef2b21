using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;

namespace Caldelor.Presentation.Mobile.Controls;

/// <summary>
/// Span class that handles a <see cref="Url"/> to launch an app for links.
/// </summary>
public class HyperlinkSpan : Span
{
    public static readonly BindableProperty UrlProperty =
        BindableProperty.Create(nameof(Url), typeof(string), typeof(HyperlinkSpan));

    /// <summary>
    /// Url string wanted to be launched.
    /// </summary>
    public string Url
    {
        get => (string)GetValue(UrlProperty);
        set => SetValue(UrlProperty, value);
    }

    public HyperlinkSpan()
    {
        // Url is read when the span is tapped, not when it is built, so later changes to Url still
        // take effect.
        GestureRecognizers.Add(new TapGestureRecognizer
        {
            Command = new Command(async () =>
            {
                await Launcher.OpenAsync(Url);
            })
        });
    }
}
