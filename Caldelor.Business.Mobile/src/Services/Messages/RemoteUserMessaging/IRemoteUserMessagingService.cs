/*
 * Lets a recipient subscribe an action to maintenance, popup or push-notification-request messages
 * and unsubscribe it again. Unregister takes only the recipient, so the same object instance must
 * be passed to both calls.
 */
namespace Caldelor.Business.Mobile.Services.Messages.RemoteUserMessaging;

public interface IRemoteUserMessagingService {
    public void RegisterForMaintenanceMessage(object recipient, Action<MaintenanceMessage> action);
    public void UnregisterForMaintenanceMessage(object recipient);
    public void RegisterForPopupMessage(object recipient, Action<PopupMessage> action);
    public void UnregisterForPopupMessage(object recipient);
    public void RegisterForRequestPushNotificationPopupMessage(object recipient, Action<RequestPushNotificationPopupMessage> action);
    public void UnregisterForRequestPushNotificationPopupMessage(object recipient);
}
