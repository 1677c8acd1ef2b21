/*
 * Draws an 80-unit round bordered button whose centred label shows a dot or a redo arrow, switched
 * by HasValue through its property-changed callback. A tap goes through a TapGestureRecognizer
 * whose Command is bound to this control's Command, so a Command assigned or rebound later still
 * reaches the gesture. Stroke, background and label colours take the theme colours current at
 * construction.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls.Shapes;
using Caldelor.Presentation.Mobile.Helpers;

namespace Caldelor.Presentation.Mobile.Controls;

/// <summary>
/// Round record button: a dot before anything is recorded, a redo arrow once HasValue is set. A
/// tap executes Command.
/// </summary>
public class RecordingButton : Border
{
    public static readonly BindableProperty HasValueProperty =
        BindableProperty.Create(nameof(HasValue), typeof(bool), typeof(RecordingButton), false,
            propertyChanged: (b, _, n) => ((RecordingButton)b)._symbol.Text = Symbol((bool)n));

    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(RecordingButton));

    // Created before the base constructor runs, which already applies the implicit style.
    private readonly Label _symbol = new()
    {
        Text = Symbol(false),
        FontSize = 32,
        HorizontalOptions = LayoutOptions.Center,
        VerticalOptions = LayoutOptions.Center
    };

    public bool HasValue
    {
        get => (bool)GetValue(HasValueProperty);
        set => SetValue(HasValueProperty, value);
    }

    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public RecordingButton()
    {
        WidthRequest = HeightRequest = 80;
        StrokeShape = new Ellipse();
        StrokeThickness = 4;
        Stroke = ColorHelper.Accent;
        BackgroundColor = ColorHelper.Background;

        _symbol.TextColor = ColorHelper.Accent;
        Content = _symbol;

        var tap = new TapGestureRecognizer();
        // With source set to this, the binding follows this control's Command rather than the
        // inherited BindingContext.
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
        GestureRecognizers.Add(tap);
    }

    private static string Symbol(bool hasValue) => hasValue ? "↻" : "●";
}
