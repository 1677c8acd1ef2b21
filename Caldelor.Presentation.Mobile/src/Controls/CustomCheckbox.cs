namespace Caldelor.Presentation.Mobile.Controls;

/// <summary>
/// CheckBox that the CustomCheckboxStyle styles target.
/// </summary>
public class CustomCheckbox : CheckBox
{
}
