using Android.Gms.Extensions;
using Firebase.Messaging;
using Caldelor.Business.Mobile.Services.PushMessaging;

namespace Caldelor.Presentation.Mobile;

/// <summary>
/// Passes push messages received by FirebaseIIDService on to the registered handlers, and asks for
/// the notification permission and the Firebase token.
/// </summary>
public class PushNotificationManager : IPushNotificationManager
{
    private readonly Dictionary<object, Action<PushMessage>> _handlers = new();
    private string _token;

    /// <summary>
    /// The token is fetched once the permission is granted, so GetToken has it afterwards.
    /// </summary>
    public async Task<bool> RequestPushNotificationPermission()
    {
        var status = await Permissions.RequestAsync<Permissions.PostNotifications>();
        if (status != PermissionStatus.Granted)
        {
            return false;
        }

        var tokenTask = FirebaseMessaging.Instance.GetToken();
        await tokenTask.AsAsync();
        _token = tokenTask.Result?.ToString();
        return true;
    }

    public string GetToken() => _token;

    public void RegisterPushMessageHandler(object recipient, Action<PushMessage> action) => _handlers[recipient] = action;

    public void UnRegisterPushMessageHandler(object recipient) => _handlers.Remove(recipient);

    /// <summary>
    /// Runs on the thread that received the message; handlers move to the UI thread themselves.
    /// </summary>
    public void HandlePushMessage(string title, string content)
    {
        var message = new PushMessage(title, content);
        foreach (var handler in _handlers.Values.ToArray())
        {
            handler(message);
        }
    }
}
