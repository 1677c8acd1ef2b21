using System.Windows.Input;
using CommunityToolkit.Maui.Behaviors;

namespace Caldelor.Presentation.Mobile.Controls;

/// <summary>
/// Frame holding an optional left icon, the text and an optional right icon; a tap anywhere on it
/// executes Command with CommandParameter.
/// </summary>
public class CustomButton : Frame
{
    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(CustomButton));

    public static readonly BindableProperty TextColorProperty =
        BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(CustomButton));

    public static readonly BindableProperty FontSizeProperty =
        BindableProperty.Create(nameof(FontSize), typeof(double), typeof(CustomButton), 14d);

    public static readonly BindableProperty FontFamilyProperty =
        BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(CustomButton));

    /// <summary>
    /// An icon shows only while it has a source; setting it back to null hides it and frees its
    /// Auto column.
    /// </summary>
    public static readonly BindableProperty LeftIconProperty =
        BindableProperty.Create(nameof(LeftIcon), typeof(ImageSource), typeof(CustomButton),
            propertyChanged: (b, _, n) => SetIcon(((CustomButton)b)._leftIcon, (ImageSource?)n));

    public static readonly BindableProperty RightIconProperty =
        BindableProperty.Create(nameof(RightIcon), typeof(ImageSource), typeof(CustomButton),
            propertyChanged: (b, _, n) => SetIcon(((CustomButton)b)._rightIcon, (ImageSource?)n));

    public static readonly BindableProperty LeftIconSizeProperty =
        BindableProperty.Create(nameof(LeftIconSize), typeof(double), typeof(CustomButton), 24d);

    public static readonly BindableProperty RightIconSizeProperty =
        BindableProperty.Create(nameof(RightIconSize), typeof(double), typeof(CustomButton), 24d);

    /// <summary>
    /// A new tint replaces the earlier tint behaviour, and null removes tinting from that icon.
    /// </summary>
    public static readonly BindableProperty LeftIconTintProperty =
        BindableProperty.Create(nameof(LeftIconTint), typeof(Color), typeof(CustomButton),
            propertyChanged: (b, _, n) => SetTint(((CustomButton)b)._leftIcon, (Color?)n));

    public static readonly BindableProperty RightIconTintProperty =
        BindableProperty.Create(nameof(RightIconTint), typeof(Color), typeof(CustomButton),
            propertyChanged: (b, _, n) => SetTint(((CustomButton)b)._rightIcon, (Color?)n));

    /// <summary>
    /// With the default of 0, the icons sit directly against the text.
    /// </summary>
    public static readonly BindableProperty SpacingProperty =
        BindableProperty.Create(nameof(Spacing), typeof(double), typeof(CustomButton), 0d);

    /// <summary>
    /// Without a Command, a tap has nothing to run.
    /// </summary>
    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(CustomButton));

    public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(CustomButton));

    // Created before the base constructor runs, which already applies the implicit style.
    private readonly Image _leftIcon = CreateIcon();
    private readonly Image _rightIcon = CreateIcon();

    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
    public ImageSource LeftIcon { get => (ImageSource)GetValue(LeftIconProperty); set => SetValue(LeftIconProperty, value); }
    public ImageSource RightIcon { get => (ImageSource)GetValue(RightIconProperty); set => SetValue(RightIconProperty, value); }
    public double LeftIconSize { get => (double)GetValue(LeftIconSizeProperty); set => SetValue(LeftIconSizeProperty, value); }
    public double RightIconSize { get => (double)GetValue(RightIconSizeProperty); set => SetValue(RightIconSizeProperty, value); }
    public Color LeftIconTint { get => (Color)GetValue(LeftIconTintProperty); set => SetValue(LeftIconTintProperty, value); }
    public Color RightIconTint { get => (Color)GetValue(RightIconTintProperty); set => SetValue(RightIconTintProperty, value); }
    public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

    /// <summary>
    /// Frame's own Padding and HasShadow are left at their defaults here.
    /// </summary>
    public CustomButton()
    {
        // These bindings take the button itself as source, so they ignore the BindingContext the
        // button inherits.
        _leftIcon.SetBinding(WidthRequestProperty, new Binding(nameof(LeftIconSize), source: this));
        _leftIcon.SetBinding(HeightRequestProperty, new Binding(nameof(LeftIconSize), source: this));
        _rightIcon.SetBinding(WidthRequestProperty, new Binding(nameof(RightIconSize), source: this));
        _rightIcon.SetBinding(HeightRequestProperty, new Binding(nameof(RightIconSize), source: this));

        // The text is centred against icons that are taller than one line.
        var label = new Label { VerticalTextAlignment = TextAlignment.Center };
        label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
        label.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
        label.SetBinding(Label.FontSizeProperty, new Binding(nameof(FontSize), source: this));
        label.SetBinding(Label.FontFamilyProperty, new Binding(nameof(FontFamily), source: this));

        // The icon columns are Auto and the label takes the rest, which keeps the right icon at
        // the right edge.
        var grid = new Grid
        {
            ColumnDefinitions = { new(GridLength.Auto), new(GridLength.Star), new(GridLength.Auto) }
        };
        grid.SetBinding(Grid.ColumnSpacingProperty, new Binding(nameof(Spacing), source: this));
        grid.Add(_leftIcon, 0);
        grid.Add(label, 1);
        grid.Add(_rightIcon, 2);
        Content = grid;

        // The recognizer carries the command itself, so a tap runs it with its parameter and
        // honours CanExecute.
        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(nameof(CommandParameter), source: this));
        GestureRecognizers.Add(tap);
    }

    // An icon without a source stays hidden and takes no room.
    private static Image CreateIcon() =>
        new() { Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.Center, IsVisible = false };

    private static void SetIcon(Image icon, ImageSource? source)
    {
        icon.Source = source;
        icon.IsVisible = source is not null;
    }

    /// <summary>
    /// Clear drops every behaviour on the icon; only tint behaviours are ever added here, so at
    /// most one stays.
    /// </summary>
    private static void SetTint(Image icon, Color? tint)
    {
        icon.Behaviors.Clear();
        if (tint is not null)
        {
            icon.Behaviors.Add(new IconTintColorBehavior { TintColor = tint });
        }
    }
}
