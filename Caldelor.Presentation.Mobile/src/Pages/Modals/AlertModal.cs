namespace Caldelor.Presentation.Mobile.Pages.Modals;

/// <summary>
/// A modal with a single button. It starts as Primary, so closing it any way runs the action.
/// </summary>
public class AlertModal : GeneralModalTemplate
{
    public AlertModal(string title, string content, string buttonText, Action? action = null)
        : base(title, content, buttonText, action) => _buttonPressed = ButtonPressed.Primary;
}
