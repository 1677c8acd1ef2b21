/*
 * Shows its content only for matching whitelabel variants. IsVisible is bound to Variant and
 * NotVariant together, each run through its own converter, and AllTrueMultiConverter turns the two
 * converted values into one visibility value.
 */
using System.Collections.ObjectModel;
using Caldelor.Presentation.Mobile.Converters;

namespace Caldelor.Presentation.Mobile.Controls;

/// <summary>
/// Lets XAML put a child element directly between the tags and have it assigned to Content.
/// </summary>
[ContentProperty(nameof(Content))]
public class VariantView : ContentView
{
	public static readonly BindableProperty VariantProperty =
		BindableProperty.Create(nameof(Variant), typeof(string), typeof(VariantView));

	public string Variant
	{
		get => (string)GetValue(VariantProperty);
		set => SetValue(VariantProperty, value);
	}

    public static readonly BindableProperty NotVariantProperty =
        BindableProperty.Create(nameof(NotVariant), typeof(string), typeof(VariantView));

    public string NotVariant
	{
		get => (string)GetValue(NotVariantProperty);
		set => SetValue(NotVariantProperty, value);
	}

    public VariantView()
	{
        // With this view itself as binding source, visibility ignores BindingContext and is
        // recomputed whenever either Variant or NotVariant changes.
        var multiBinding = new MultiBinding
        {
            Bindings = new Collection<BindingBase>
            {
                new Binding(nameof(Variant), source: this, converter: new IsWhitelabelVariantConverter()),
                new Binding(nameof(NotVariant), source: this, converter: new IsNotWhitelabelVariantConverter())
            },
            Converter = new AllTrueMultiConverter()
        };

        SetBinding(IsVisibleProperty, multiBinding);
	}
}
