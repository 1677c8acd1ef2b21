/*
 * Pairs a push message's title with its content; the constructor sets both and they stay writable.
 */
namespace Caldelor.Business.Mobile.Services.PushMessaging
{
    public class PushMessage
    {
        public string Title { get; set; }

        public string Content { get; set; }

        public PushMessage(string title, string content)
        {
            Title = title;
            Content = content;
        }
    }
}
