/*
 * Title and content of a remotely configured popup, broadcast by RemoteUserMessagingService to its
 * recipients.
 */
namespace Caldelor.Business.Mobile.Services.Messages.RemoteUserMessaging
{
    public class PopupMessage
    {
        public string Title { get; set; }

        public string Content { get; set; }

        public PopupMessage(string title, string content)
        {
            Title = title;
            Content = content;
        }
    }
}
