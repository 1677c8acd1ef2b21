/*
 * Exposes the content of a maintenance message to its page, read from the message stored by the
 * constructor that takes one.
 */
using Caldelor.Business.Mobile.Configuration;
using Caldelor.Business.Mobile.Services.Analytics;
using Caldelor.Business.Mobile.Services.Messages.RemoteUserMessaging;

namespace Caldelor.Business.Mobile.ViewModels;

public class MaintenancePageViewModel : BaseViewModel
{
    private MaintenanceMessage _message;

    public string Content => _message.Content;

    public MaintenancePageViewModel(IAnalyticsService analyticsService, IConfigService configService)
    {
    }

    public MaintenancePageViewModel(MaintenanceMessage message)
    {
        _message = message;
    }
}
