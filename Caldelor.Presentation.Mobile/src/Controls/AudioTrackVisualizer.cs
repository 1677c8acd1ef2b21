using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Microsoft.Maui.Layouts;

namespace Caldelor.Presentation.Mobile.Controls;

/// <summary>
/// Bar display that keeps one BoxView per slot up to MaxSampleCount and stretches each slot's
/// height to the sample stored at the same index in Samples.
/// </summary>
public class AudioTrackVisualizer : FlexLayout
{
    /// <summary>
    /// When a new collection is assigned, the bars are rebuilt and the control subscribes to that
    /// collection's change events.
    /// </summary>
    public static readonly BindableProperty SamplesProperty = BindableProperty.Create(
        nameof(Samples), typeof(ObservableCollection<float>), typeof(AudioTrackVisualizer), null, BindingMode.OneWay,
        propertyChanged: HandleSamplesPropertyChanged);

    /// <summary>
    /// Changing any layout property rebuilds the bars at neutral height, so sample values already
    /// shown are not reapplied.
    /// </summary>
    public static readonly BindableProperty MaxSampleCountProperty = BindableProperty.Create(
        nameof(MaxSampleCount), typeof(int), typeof(AudioTrackVisualizer), null, BindingMode.OneWay,
        propertyChanged: InvalidateChildren);

    public static readonly BindableProperty NeutralHeightProperty = BindableProperty.Create(
        nameof(NeutralHeight), typeof(float), typeof(AudioTrackVisualizer), null, BindingMode.OneWay,
        propertyChanged: InvalidateChildren);

    public static readonly BindableProperty NeutralSampleValueProperty = BindableProperty.Create(
        nameof(NeutralSampleValue), typeof(float), typeof(AudioTrackVisualizer), null, BindingMode.OneWay,
        propertyChanged: InvalidateChildren);

    public static readonly BindableProperty BarWidthProperty = BindableProperty.Create(
        nameof(BarWidth), typeof(float), typeof(AudioTrackVisualizer), 7f, BindingMode.OneWay,
        propertyChanged: InvalidateChildren);

    public static readonly BindableProperty DurationProperty = BindableProperty.Create(
        nameof(Duration), typeof(float), typeof(AudioTrackVisualizer), 10f, BindingMode.OneWay);

    private readonly Brush _activeElementBrush;
    private readonly Brush _inactiveElementBrush;

    private ObservableCollection<float>? _currentSamples;

    public ObservableCollection<float>? Samples
    {
        get => (ObservableCollection<float>?)GetValue(SamplesProperty);
        set => SetValue(SamplesProperty, value);
    }

    public int MaxSampleCount
    {
        get => (int)GetValue(MaxSampleCountProperty);
        set => SetValue(MaxSampleCountProperty, value);
    }

    public float NeutralHeight
    {
        get => (float)GetValue(NeutralHeightProperty);
        set => SetValue(NeutralHeightProperty, value);
    }

    public float NeutralSampleValue
    {
        get => (float)GetValue(NeutralSampleValueProperty);
        set => SetValue(NeutralSampleValueProperty, value);
    }

    public float BarWidth
    {
        get => (float)GetValue(BarWidthProperty);
        set => SetValue(BarWidthProperty, value);
    }

    public float Duration
    {
        get => (float)GetValue(DurationProperty);
        set => SetValue(DurationProperty, value);
    }

    public AudioTrackVisualizer()
    {
        Direction = FlexDirection.Row;
        JustifyContent = FlexJustify.SpaceAround;
        AlignItems = FlexAlignItems.Start;
        // The cast throws if the app resource is missing or is not a LinearGradientBrush, so the
        // control needs that resource before it is constructed.
        _activeElementBrush = (LinearGradientBrush)Application.Current!.Resources["VerticalGradientBrush"];
        _inactiveElementBrush = new SolidColorBrush(Helpers.ColorHelper.PrimaryLightUnselected);
    }

    private static void HandleSamplesPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is AudioTrackVisualizer visualizer)
        {
            visualizer.RebuildCollectionBindings();
        }
    }

    private static void InvalidateChildren(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is AudioTrackVisualizer visualizer)
        {
            visualizer.RebuildChildren();
        }
    }

    /// <summary>
    /// Rebuild the UI elements and re-establish a binding to the data collection
    /// </summary>
    public void RebuildCollectionBindings()
    {
        // Build the UI shell
        RebuildChildren();

        // Apply all samples we currently got
        for (int i = 0; i < MaxSampleCount; i++)
        {
            // Slots past the end of Samples get null, which draws them as inactive bars at neutral
            // height.
            SetChildValue(i, Samples is not null && i < Samples.Count ? Samples[i] : null);
        }

        // Unbind the previous collection, if any
        if (_currentSamples is not null)
        {
            // Unsubscribing first keeps a replaced collection from still driving the bars.
            _currentSamples.CollectionChanged -= HandleSamplesCollectionChanged;
        }

        // Bind the current collection
        _currentSamples = Samples;

        if (_currentSamples is not null)
        {
            _currentSamples.CollectionChanged += HandleSamplesCollectionChanged;
        }
    }

    /// <summary>
    /// Update the UI elements on data collection changes (adding and removing samples)
    /// </summary>
    /// <param name="sender">The source object of the event</param>
    /// <param name="e">The collection changed event args</param>
    private void HandleSamplesCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
            case NotifyCollectionChangedAction.Replace:
                // Only Add and Replace take values from Samples at the reported index; an index at
                // or above MaxSampleCount has no bar behind it and is not shown.
                for (int i = 0; i < e.NewItems!.Count; i++)
                {
                    int index = e.NewStartingIndex + i;
                    SetChildValue(index, Samples![index]);
                }
                break;
            // Removal and Reset (a cleared collection) reapply every bar from the first removed
            // slot on, so later bars shift down and slots past the end return to neutral.
            case NotifyCollectionChangedAction.Remove:
            case NotifyCollectionChangedAction.Reset:
                for (int i = Math.Max(e.OldStartingIndex, 0); i < MaxSampleCount; i++)
                {
                    SetChildValue(i, i < Samples!.Count ? Samples[i] : null);
                }
                break;
        }
    }

    public void RebuildChildren()
    {
        Children.Clear();

        // Add empty elements
        for (int i = 0; i < MaxSampleCount; i++)
        {
            Children.Add(new BoxView
            {
                Background = _inactiveElementBrush,
                WidthRequest = BarWidth,
                HeightRequest = NeutralHeight,
                CornerRadius = new CornerRadius(2.5)
            });
        }
    }

    /// <summary>
    /// Apply a new waveform sample value to a given place in the grid
    /// </summary>
    /// <param name="index">The index of the element to change</param>
    /// <param name="newValue">The new sample value</param>
    private void SetChildValue(int index, float? newValue)
    {
        // Get the bar element
        var view = Children.ElementAtOrDefault(index) as BoxView;
        if (view is null) return;

        // Update its height to the value
        if (newValue is not null)
        {
            // Only the brush change is sent to the main thread; the height animation starts on the
            // calling thread.
            MainThread.BeginInvokeOnMainThread(() => view!.Background = _activeElementBrush);

            // The value is measured in units of NeutralSampleValue. Example: a sample equal to
            // NeutralSampleValue gives 1, and 1 + e^1.7 - 1 is about 5.47, so the bar grows to
            // about 2.8 times NeutralHeight. A sample of 0 gives 0 and a neutral-height bar.
            double scale = newValue.Value / NeutralSampleValue;

            // Scale the value (to achieve a bounce effect)
            scale = scale + Math.Exp(scale * 1.7f) - 1;

            // Capping at 15 limits a bar to NeutralHeight plus 5 × NeutralHeight, which is 6 ×
            // NeutralHeight. Negative results stop at neutral height.
            scale = Math.Clamp(scale, 0, 15);

            SetChildHeight(view!, NeutralHeight + (NeutralHeight / 3f) * scale);
        }
        else
        {
            MainThread.BeginInvokeOnMainThread(() => view!.Background = _inactiveElementBrush);
            SetChildHeight(view!, NeutralHeight);
        }
    }

    /// <summary>
    /// Smoothly transition the height of a UI element
    /// </summary>
    /// <param name="view">The element to animate</param>
    /// <param name="height">The target height</param>
    private async void SetChildHeight(BoxView view, double height)
    {
        // Calculate the animation time relative to the track duration and the number of samples
        float animationTime = 1.25f * Duration * 1000 / MaxSampleCount;

        // Update the corner radius, so the ends are always perfect half-circles
        view.CornerRadius = new CornerRadius(5 * (NeutralHeight / height));

        // "Stretch" the height to the target height
        double animationTarget = height / view.HeightRequest;

        // A bar outside the window (its page was closed, its handlers disconnected) finds no
        // animation manager, so it takes the height at once.
        if (view.Window == null)
        {
            view.ScaleY = animationTarget;
            return;
        }
        await view.ScaleYTo(animationTarget, (uint)animationTime, Easing.CubicOut);
    }
}
