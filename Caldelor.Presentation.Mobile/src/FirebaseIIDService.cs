/*
 * Receives Firebase Cloud Messaging callbacks in a service that other apps cannot start. Refreshed
 * tokens are logged and passed to SendRegistrationToServer. Incoming messages that have a
 * notification part are forwarded, as title and body only, to the IPushNotificationManager
 * resolved through ServiceHelper.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using AndroidX.Core.App;
using Firebase.Messaging;
using Caldelor.Business.Mobile.Services.PushMessaging;
using Caldelor.Presentation.Mobile.Helpers;

namespace Caldelor.Presentation.Mobile;

[Service(Exported = false)]
[IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
[IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
public class FirebaseIIDService : FirebaseMessagingService
{
    const string TAG = "MyFirebaseIIDService";
    public override void OnNewToken(string token)
    {
        base.OnNewToken(token);
        // Only a fixed text is logged, so the token value itself does not reach the log.
        Android.Util.Log.Debug(TAG, "Refreshed token received");
        SendRegistrationToServer(token);
    }
    public void SendRegistrationToServer(string token)
    {
    }
    // Hands only the notification title and body to the shared push manager; data-only messages
    // carry no notification part here, so they show nothing.
    public override void OnMessageReceived(RemoteMessage message)
    {
        var notification = message.GetNotification();
        if (notification == null) return;
        string title = notification.Title;
        string body = notification.Body;
        ServiceHelper.GetService<IPushNotificationManager>().HandlePushMessage(title, body);
    }
}
