namespace Caldelor.Presentation.Mobile.Pages.Modals;

/// <summary>
/// All behaviour comes from GeneralModalTemplate; this type adds no members.
/// </summary>
public class AlertModal : GeneralModalTemplate
{
}
