/*
 * Holds the title and content of one debug notice sent through the messenger.
 */
namespace Caldelor.Business.Mobile.Services.Messages.DebugMessaging
{
    public class DebugMessage
    {
        public string Title { get; set; }

        public string Content { get; set; }

        public DebugMessage(string title, string content)
        {
            Title = title;
            Content = content;
        }
    }
}
