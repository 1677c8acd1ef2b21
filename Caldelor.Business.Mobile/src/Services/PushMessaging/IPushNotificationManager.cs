/*
 * Push notification contract: requests permission, reads a token, registers and unregisters
 * handlers per recipient, and accepts a received message's title and content.
 */
namespace Caldelor.Business.Mobile.Services.PushMessaging;

public delegate void NotificationReceivedHandler(string title, string message);

public interface IPushNotificationManager
{
    public Task<bool> RequestPushNotificationPermission();
    public string GetToken();
    public void RegisterPushMessageHandler(object recipient, Action<PushMessage> action);

    void UnRegisterPushMessageHandler(object recipient);
    
    public void HandlePushMessage(string title, string content);
    
}
