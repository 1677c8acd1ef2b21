using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Caldelor.Business.Mobile.ViewModels;
using Caldelor.Business.Mobile.ViewModels.Controls;

namespace Caldelor.Presentation.Mobile.Controls;

public partial class RecorderControl : BaseContentView<RecorderControlViewModel>
{
    /// <summary>
    /// Defaults to two-way binding, so changes flow back to the screen's logic.
    /// </summary>
    public static readonly BindableProperty DurationProperty = BindableProperty.Create(
        nameof(Duration),
        typeof(float),
        typeof(RecorderControl),
        0f,
        BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) => ((RecorderControl)bindable).ViewModel.Duration = (float)newValue);

    public float Duration
    {
        get => (float)GetValue(DurationProperty);
        set
        {
            // Bindings call SetValue directly and skip this setter, so the view model is updated
            // by the property's changed callback.
            SetValue(DurationProperty, value);
        }
    }

    public RecorderControl()
    {
        InitializeComponent();
    }
}
