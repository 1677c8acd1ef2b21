/*
 * Carries the maintenance notice text broadcast by RemoteUserMessagingService.
 */
namespace Caldelor.Business.Mobile.Services.Messages.RemoteUserMessaging
{
    public class MaintenanceMessage
    {
        public string Content { get; set; }

        public MaintenanceMessage(string content)
        {
            Content = content;
        }
    }
}
