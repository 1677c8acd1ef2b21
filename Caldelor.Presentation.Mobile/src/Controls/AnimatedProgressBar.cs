namespace Caldelor.Presentation.Mobile.Controls;

/// <summary>
/// ProgressBar that glides to each new AnimatedProgress value instead of jumping to it.
/// </summary>
public class AnimatedProgressBar : ProgressBar
{
    public static readonly BindableProperty AnimatedProgressProperty =
        BindableProperty.Create(nameof(AnimatedProgress), typeof(double), typeof(AnimatedProgressBar), 0d,
            propertyChanged: (b, _, n) => ((AnimatedProgressBar)b).AnimateTo((double)n));

    public double AnimatedProgress
    {
        get => (double)GetValue(AnimatedProgressProperty);
        set => SetValue(AnimatedProgressProperty, value);
    }

    private void AnimateTo(double progress)
    {
        // Without a handler there is nothing to animate on, so the value is set at once.
        if (Handler is null)
        {
            Progress = progress;
            return;
        }

        this.ProgressTo(progress, 250, Easing.CubicOut);
    }
}
