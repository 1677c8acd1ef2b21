using System.Globalization;
using System.Text.RegularExpressions;
using Caldelor.Presentation.Mobile.Controls;

namespace Caldelor.Presentation.Mobile.Converters;

/// <summary>
/// Turns plain text into a FormattedString in which every http(s) URL is a tappable
/// HyperlinkSpan in the hyperlink colour and the rest is plain text in the text colour.
/// </summary>
public partial class FormattedStringConverter
{
    public record FormattedStringConverterParams(Color TextColor, Color HyperlinkColor);

    [GeneratedRegex(@"https?://[^\s]+[^\s.,;:!?)]")]
    private static partial Regex UrlRegex();

    public FormattedString ConvertFrom(string? text, FormattedStringConverterParams parameters, CultureInfo culture)
    {
        var formatted = new FormattedString();
        if (string.IsNullOrEmpty(text))
        {
            return formatted;
        }

        int position = 0;
        foreach (Match match in UrlRegex().Matches(text))
        {
            if (match.Index > position)
            {
                formatted.Spans.Add(new Span { Text = text[position..match.Index], TextColor = parameters.TextColor });
            }

            formatted.Spans.Add(new HyperlinkSpan
            {
                Text = match.Value,
                Url = match.Value,
                TextColor = parameters.HyperlinkColor,
                TextDecorations = TextDecorations.Underline
            });
            position = match.Index + match.Length;
        }

        if (position < text.Length)
        {
            formatted.Spans.Add(new Span { Text = text[position..], TextColor = parameters.TextColor });
        }

        return formatted;
    }
}
