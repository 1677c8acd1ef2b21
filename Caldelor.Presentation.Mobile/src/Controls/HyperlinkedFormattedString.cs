/*
 * A FormattedString carrying a Url that, once attached to a Label, adds a tap recognizer to that
 * label which opens the Url through Launcher.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace Caldelor.Presentation.Mobile.Controls;

public class HyperlinkedFormattedString : FormattedString
{
    /// <summary>
    /// Url string wanted to be launched.
    /// </summary>
    public string Url { get; set; }

    protected override void OnParentSet()
    {
        base.OnParentSet();
        // Url is checked only when the parent is assigned, and each assignment to a Label adds one
        // more recognizer.
        if (!string.IsNullOrEmpty(Url)
            && Parent is Label labelWithLink)
        {
            labelWithLink.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    await Launcher.OpenAsync(Url);
                })
            });
        }
    }
}
