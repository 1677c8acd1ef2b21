/*
 * A vertical stack control that exposes bindable Value, ShowPositiveSign and Description
 * properties, and keeps its description view's width tied to the value label's current width.
 */
using System.ComponentModel;

namespace Caldelor.Presentation.Mobile.Controls;

public partial class LabeledValue : VerticalStackLayout
{
    public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(float), typeof(LabeledValue), default(float));

    public float Value
    {
        get => (float)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public static readonly BindableProperty ShowPositiveSignProperty = BindableProperty.Create(nameof(ShowPositiveSign), typeof(bool), typeof(LabeledValue), default(bool));

    public bool ShowPositiveSign
    {
        get => (bool)GetValue(ShowPositiveSignProperty);
        set => SetValue(ShowPositiveSignProperty, value);
    }

    public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(LabeledValue), default(string));

    public string Description
    {
        get => (string)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    public LabeledValue()
    {
        InitializeComponent();
        // Subscribed after InitializeComponent, since ValueLabel is only set once the markup is
        // loaded.
        ValueLabel.PropertyChanged += HandleValueLabelPropertyChanged;
    }

    void HandleValueLabelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(ValueLabel.Width))
        {
            // Measures the description with width capped at the label's width plus 50 and
            // unbounded height, so a label 100 wide allows at most 150; the measured width then
            // becomes the request.
            Size size = DescriptionView.Measure(ValueLabel.Width + 50, double.PositiveInfinity);
            DescriptionView.WidthRequest = size.Width;
        }
    }

}
