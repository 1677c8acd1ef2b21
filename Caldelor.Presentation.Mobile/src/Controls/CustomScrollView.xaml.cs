/*
 * A content view that holds a View in a bindable property, so a caller can set or bind
 * ScrollViewContent from XAML or code.
 */
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Storage;


namespace Caldelor.Presentation.Mobile.Controls;


public partial class CustomScrollView : ContentView
{

    /// <summary>
    /// No default value is given, so ScrollViewContent stays null until it is set.
    /// </summary>
    public static readonly BindableProperty ScrollViewContentProperty =
        BindableProperty.Create(nameof(ScrollViewContent), typeof(View), typeof(CustomScrollView));
    public View ScrollViewContent
    {
        get { return (View)GetValue(ScrollViewContentProperty); }
        set { SetValue(ScrollViewContentProperty, value); }
    }

    public CustomScrollView()
    {
        InitializeComponent();
    }
}
