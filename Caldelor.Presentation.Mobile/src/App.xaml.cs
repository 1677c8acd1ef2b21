using Microsoft.Maui.Controls;
using Android.Content;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Caldelor.Business.Mobile.Enums;
using Caldelor.Presentation.Mobile.Pages;
using Styles = Caldelor.Presentation.Mobile.Resources.Styles;

namespace Caldelor.Presentation.Mobile;

public partial class App : Application
{
    /// <summary>
    /// Process-wide flag; it is reset only when the process restarts, not when the page or activity
    /// is recreated.
    /// </summary>
    public static bool HasDisplayedAnnouncement;
    /// <summary>
    /// Like the flag above, this survives navigation and stays set for the rest of the process
    /// lifetime.
    /// </summary>
    public static bool HasEnteredNADSurveyOnceThisRuntime;

    public App()
    {
        InitializeComponent();

        // Keys in later merged dictionaries take precedence, so the Valtebex dictionaries
        // override Default entries with the same key.
        Resources.MergedDictionaries.Add(new Styles.Default.Colors());
        Resources.MergedDictionaries.Add(new Styles.Valtebex.Colors());

        Resources.MergedDictionaries.Add(new Styles.Valtebex.Gradients());
        // Common styles come before the Valtebex styles so that the Valtebex styles win for any
        // shared key.
        Resources.MergedDictionaries.Add(new Styles.Common.Styles());
        Resources.MergedDictionaries.Add(new Styles.Valtebex.Styles());

        // The home page is built directly, not resolved from the container.
        MainPage = new HomePage();
    }
}
