using CommunityToolkit.Maui.Behaviors;

namespace Caldelor.Presentation.Mobile.Controls;

/// <summary>
/// Panel whose header (icon, Title, dropdown chevron) toggles the FormattedBody text below it.
/// Starts collapsed.
/// </summary>
public class CollapsiblePanel : Frame
{
    /// <summary>
    /// These properties have no change callback; they reach the header and body only through the
    /// bindings made in the constructor.
    /// </summary>
    public static readonly BindableProperty TitleProperty = Create(nameof(Title), typeof(string));
    public static readonly BindableProperty FormattedBodyProperty = Create(nameof(FormattedBody), typeof(string));
    public static readonly BindableProperty HeaderSpacingProperty = Create(nameof(HeaderSpacing), typeof(double), 8d);
    public static readonly BindableProperty HeaderFontSizeProperty = Create(nameof(HeaderFontSize), typeof(double), 14d);
    public static readonly BindableProperty HeaderTextColorProperty = Create(nameof(HeaderTextColor), typeof(Color));
    public static readonly BindableProperty HeaderPaddingProperty = Create(nameof(HeaderPadding), typeof(Thickness), new Thickness(16, 12));
    public static readonly BindableProperty ContentFontSizeProperty = Create(nameof(ContentFontSize), typeof(double), 12d);
    public static readonly BindableProperty ContentLineHeightProperty = Create(nameof(ContentLineHeight), typeof(double), 1d);
    public static readonly BindableProperty ContentTextColorProperty = Create(nameof(ContentTextColor), typeof(Color));
    public static readonly BindableProperty ContentBackgroundColorProperty = Create(nameof(ContentBackgroundColor), typeof(Color));
    public static readonly BindableProperty ContentPaddingProperty = Create(nameof(ContentPadding), typeof(Thickness), new Thickness(16));
    public static readonly BindableProperty FontFamilyProperty = Create(nameof(FontFamily), typeof(string));
    /// <summary>
    /// Setting LeftIcon back to null hides the icon again, so its Auto column shrinks to nothing.
    /// </summary>
    public static readonly BindableProperty LeftIconProperty =
        BindableProperty.Create(nameof(LeftIcon), typeof(ImageSource), typeof(CollapsiblePanel),
            propertyChanged: (b, _, n) =>
            {
                var icon = ((CollapsiblePanel)b)._leftIcon;
                icon.Source = (ImageSource?)n;
                icon.IsVisible = n is not null;
            });
    public static readonly BindableProperty LeftIconSizeProperty = Create(nameof(LeftIconSize), typeof(double), 24d);
    public static readonly BindableProperty DropdownIconSizeProperty = Create(nameof(DropdownIconSize), typeof(double), 18d);

    /// <summary>
    /// Clearing first keeps at most one tint behaviour on the chevron; a null tint leaves it
    /// untinted.
    /// </summary>
    public static readonly BindableProperty DropdownIconTintProperty =
        BindableProperty.Create(nameof(DropdownIconTint), typeof(Color), typeof(CollapsiblePanel),
            propertyChanged: (b, _, n) =>
            {
                var icon = ((CollapsiblePanel)b)._dropdownIcon;
                icon.Behaviors.Clear();
                if (n is Color tint)
                {
                    icon.Behaviors.Add(new IconTintColorBehavior { TintColor = tint });
                }
            });

    // Created before the base constructor runs, which already applies the implicit style.
    private readonly Image _leftIcon = new() { Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.Center, IsVisible = false };
    /// <summary>
    /// Toggle turns this image 90 degrees to show the open state, so the artwork has to point
    /// right.
    /// </summary>
    private readonly Image _dropdownIcon = new() { Source = "chevron_right.png", Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.Center };
    private readonly ContentView _body = new() { IsVisible = false };

    public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public string FormattedBody { get => (string)GetValue(FormattedBodyProperty); set => SetValue(FormattedBodyProperty, value); }
    public double HeaderSpacing { get => (double)GetValue(HeaderSpacingProperty); set => SetValue(HeaderSpacingProperty, value); }
    public double HeaderFontSize { get => (double)GetValue(HeaderFontSizeProperty); set => SetValue(HeaderFontSizeProperty, value); }
    public Color HeaderTextColor { get => (Color)GetValue(HeaderTextColorProperty); set => SetValue(HeaderTextColorProperty, value); }
    public Thickness HeaderPadding { get => (Thickness)GetValue(HeaderPaddingProperty); set => SetValue(HeaderPaddingProperty, value); }
    public double ContentFontSize { get => (double)GetValue(ContentFontSizeProperty); set => SetValue(ContentFontSizeProperty, value); }
    public double ContentLineHeight { get => (double)GetValue(ContentLineHeightProperty); set => SetValue(ContentLineHeightProperty, value); }
    public Color ContentTextColor { get => (Color)GetValue(ContentTextColorProperty); set => SetValue(ContentTextColorProperty, value); }
    public Color ContentBackgroundColor { get => (Color)GetValue(ContentBackgroundColorProperty); set => SetValue(ContentBackgroundColorProperty, value); }
    public Thickness ContentPadding { get => (Thickness)GetValue(ContentPaddingProperty); set => SetValue(ContentPaddingProperty, value); }
    public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
    public ImageSource LeftIcon { get => (ImageSource)GetValue(LeftIconProperty); set => SetValue(LeftIconProperty, value); }
    public double LeftIconSize { get => (double)GetValue(LeftIconSizeProperty); set => SetValue(LeftIconSizeProperty, value); }
    public double DropdownIconSize { get => (double)GetValue(DropdownIconSizeProperty); set => SetValue(DropdownIconSizeProperty, value); }
    public Color DropdownIconTint { get => (Color)GetValue(DropdownIconTintProperty); set => SetValue(DropdownIconTintProperty, value); }

    public CollapsiblePanel()
    {
        // Frame's own padding would add to HeaderPadding and ContentPadding, so it is zeroed and
        // those two alone set the insets.
        Padding = 0;
        HasShadow = false;

        Bind(_leftIcon, WidthRequestProperty, nameof(LeftIconSize));
        Bind(_leftIcon, HeightRequestProperty, nameof(LeftIconSize));

        var title = new Label { VerticalTextAlignment = TextAlignment.Center };
        Bind(title, Label.TextProperty, nameof(Title));
        Bind(title, Label.FontSizeProperty, nameof(HeaderFontSize));
        Bind(title, Label.TextColorProperty, nameof(HeaderTextColor));
        Bind(title, Label.FontFamilyProperty, nameof(FontFamily));

        Bind(_dropdownIcon, WidthRequestProperty, nameof(DropdownIconSize));
        Bind(_dropdownIcon, HeightRequestProperty, nameof(DropdownIconSize));

        // The icon columns size to their content and the title takes the rest, which keeps the
        // chevron at the right edge.
        var header = new Grid { ColumnDefinitions = { new(GridLength.Auto), new(GridLength.Star), new(GridLength.Auto) } };
        Bind(header, Grid.ColumnSpacingProperty, nameof(HeaderSpacing));
        Bind(header, Grid.PaddingProperty, nameof(HeaderPadding));
        header.Add(_leftIcon, 0);
        header.Add(title, 1);
        header.Add(_dropdownIcon, 2);
        // Only the header takes the tap; taps on the expanded body do not collapse it.
        header.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(Toggle) });

        var body = new Label();
        Bind(body, Label.TextProperty, nameof(FormattedBody));
        Bind(body, Label.FontSizeProperty, nameof(ContentFontSize));
        Bind(body, Label.LineHeightProperty, nameof(ContentLineHeight));
        Bind(body, Label.TextColorProperty, nameof(ContentTextColor));
        Bind(body, Label.FontFamilyProperty, nameof(FontFamily));

        _body.Content = body;
        // The colour goes on the ContentView rather than the label, so it also fills
        // ContentPadding.
        Bind(_body, BackgroundColorProperty, nameof(ContentBackgroundColor));
        Bind(_body, ContentView.PaddingProperty, nameof(ContentPadding));

        // A hidden body takes no height in the stack, and that is what collapses the panel.
        Content = new VerticalStackLayout { Children = { header, _body } };
    }

    /// <summary>
    /// Shows or hides the body; the chevron points down while it is shown.
    /// </summary>
    private void Toggle()
    {
        _body.IsVisible = !_body.IsVisible;
        // Rotation is clockwise in degrees: 90 turns the right-pointing chevron down, and 0 turns
        // it back.
        _dropdownIcon.Rotation = _body.IsVisible ? 90 : 0;
    }

    /// <summary>
    /// The source is the panel itself, so the children follow its properties whatever
    /// BindingContext they inherit.
    /// </summary>
    private void Bind(BindableObject target, BindableProperty property, string path) =>
        target.SetBinding(property, new Binding(path, source: this));

    /// <summary>
    /// Every double and Thickness property passes its own default; the string and Color ones start
    /// at null.
    /// </summary>
    private static BindableProperty Create(string name, Type type, object? defaultValue = null) =>
        BindableProperty.Create(name, type, typeof(CollapsiblePanel), defaultValue);
}
