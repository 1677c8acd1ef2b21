using Caldelor.Business.Mobile.Services.Messages.RemoteUserMessaging;
using Caldelor.Business.Mobile.ViewModels;

namespace Caldelor.Presentation.Mobile.Pages;

/// <summary>
/// Shown over the whole app while the remote configuration reports maintenance.
/// </summary>
public partial class MaintenancePage : BaseContentPage<MaintenancePageViewModel>
{
    public MaintenancePage(MaintenanceMessage message) : base(new MaintenancePageViewModel(message))
    {
        InitializeComponent();
    }

    /// <summary>
    /// The app cannot be used during maintenance, so back does not close the page.
    /// </summary>
    protected override bool OnBackButtonPressed() => true;
}
