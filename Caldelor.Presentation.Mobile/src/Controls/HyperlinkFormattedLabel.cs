/*
 * A Label subclass that rebuilds its FormattedText from the plain string HyperlinkFormattedText.
 * Both bindable properties register UpdateFormattedText as their change callback. The constructor
 * also calls it when TextColor or Style changes, so a change to any of these four gives a fresh
 * FormattedString. Each rebuild passes the text, ColorHelper.Text and HyperlinkColor to
 * FormattedStringConverter, then copies the label's Style onto every resulting span.
 */
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Caldelor.Presentation.Mobile.Converters;
using Caldelor.Presentation.Mobile.Helpers;
using System.Globalization;

namespace Caldelor.Presentation.Mobile.Controls;

/// <summary>
/// Custom Label that converts URLs within pure text in a Formatted text and converts them into hyperlinks.
/// </summary>
public class HyperlinkFormattedLabel : Label
{
    /// <summary>
    /// Plain text containing URLs that will be converted into hyperlinks in <see cref="Label.FormattedText" />.
    /// </summary>
    public string HyperlinkFormattedText
    {
        get => (string)GetValue(HyperlinkFormattedTextProperty);
        set => SetValue(HyperlinkFormattedTextProperty, value);
    }

    public static readonly BindableProperty HyperlinkFormattedTextProperty =
        BindableProperty.Create(nameof(HyperlinkFormattedText), typeof(string), typeof(HyperlinkFormattedLabel), default(string), BindingMode.OneWay, propertyChanged: UpdateFormattedText);

    /// <summary>
    /// Gets or sets the hyperlink color. This is a bindable property.
    /// </summary>
    public Color HyperlinkColor
    {
        get => (Color)GetValue(HyperlinkColorProperty);
        set => SetValue(HyperlinkColorProperty, value);
    }

    /// <summary>
    /// Defaults to ColorHelper.Accent, and setting it re-runs the conversion.
    /// </summary>
    public static readonly BindableProperty HyperlinkColorProperty =
        BindableProperty.Create(nameof(HyperlinkColor), typeof(Color), typeof(HyperlinkFormattedLabel), ColorHelper.Accent, BindingMode.OneWay, propertyChanged: UpdateFormattedText);

    public HyperlinkFormattedLabel()
    {
        PropertyChanged += (sender, args) =>
        {
            if (args.PropertyName is nameof(TextColor) or nameof(Style))
            {
                // Passes null as the old value, since the callback ignores both value arguments
                // and reads HyperlinkFormattedText from the label itself.
                UpdateFormattedText(this, null, HyperlinkFormattedText);
            }
        };
    }

    static void UpdateFormattedText(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is HyperlinkFormattedLabel hyperlinkFormattedLabel)
        {
            var converter = new FormattedStringConverter();
            var culture = CultureInfo.CurrentCulture;

            // Each call replaces FormattedText with a new object, so spans from an earlier run are
            // dropped.
            hyperlinkFormattedLabel.FormattedText = converter.ConvertFrom(hyperlinkFormattedLabel.HyperlinkFormattedText,
                new FormattedStringConverter.FormattedStringConverterParams(ColorHelper.Text, hyperlinkFormattedLabel.HyperlinkColor), culture);

            // When no Style is set, the spans keep whatever formatting the converter produced.
            if (hyperlinkFormattedLabel.Style is not null)
            {
                foreach (var span in hyperlinkFormattedLabel.FormattedText.Spans)
                {
                    span.Style = hyperlinkFormattedLabel.Style;
                }
            }
        }
    }
}
