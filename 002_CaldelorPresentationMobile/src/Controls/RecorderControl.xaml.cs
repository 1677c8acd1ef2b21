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
        BindingMode.TwoWay);

    public float Duration
    {
        get => (float)GetValue(DurationProperty);
        set
        {
            SetValue(DurationProperty, value);
            // Bindings call SetValue directly and skip this setter, so the view model is only
            // updated when Duration is assigned in code.
            ViewModel.Duration = value;
        }
    }

    public RecorderControl()
    {
        InitializeComponent();
    }
}
