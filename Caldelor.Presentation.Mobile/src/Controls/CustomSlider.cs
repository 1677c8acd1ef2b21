namespace Caldelor.Presentation.Mobile.Controls;

/// <summary>
/// Slider that the CustomSliderStyle styles target.
/// </summary>
public class CustomSlider : Slider
{
}
