/*
 * Title and description of the popup asking the user to allow push notifications.
 */
namespace Caldelor.Business.Mobile.Services.Messages.RemoteUserMessaging
{
    public class RequestPushNotificationPopupMessage
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public RequestPushNotificationPopupMessage(string title, string description)
        {
            Title = title;
            Description = description;
        }
    }
}
