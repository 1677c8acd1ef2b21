/*
 * Polls remote configuration once a minute and turns its flags into in-app messages on the shared
 * weak-reference messenger. Constructing the service starts polling. Each tick runs
 * CheckRemoteMessagesAsync, which reads three flags and, for each flag that is set, reads the
 * matching text and broadcasts a message of that type. Screens subscribe and unsubscribe per
 * message type through the Register and Unregister pairs.
 */
using System;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;
using CommunityToolkit.Mvvm.Messaging;
using Caldelor.Business.Mobile.Configuration;
namespace Caldelor.Business.Mobile.Services.Messages.RemoteUserMessaging
{
    public class RemoteUserMessagingService : IRemoteUserMessagingService, IDisposable
    {
        /// <summary>
        /// Milliseconds for System.Timers.Timer, so 60000 means one minute.
        /// </summary>
        private const int _timerInterval = 60000;

        private readonly IConfigService _configService;

        private Timer _pollingTimer;

        public RemoteUserMessagingService(IConfigService configService)
        {
            _configService = configService;
            // System.Timers.Timer first fires after a full interval, so the first automatic check
            // comes a minute after construction.
            InitializePolling();
        }

        /// <summary>
        /// Contains no await, so all the checks and sends finish synchronously before the task is
        /// returned.
        /// </summary>
        public async Task CheckRemoteMessagesAsync()
        {
            bool showMaintenanceMessage = _configService.GetValue(ConfigurationKeys.Message.Maintenance.ShowMaintenanceMessage, false);
            bool showPopupMessage = _configService.GetValue(ConfigurationKeys.Message.Popup.ShowPopupMessage, false);
            bool showPushNotificationRequest = _configService.GetValue(ConfigurationKeys.Message.RequestPushNotificationPopup.ShowPushNotificationRequest, false);
            // The push-notification request is checked on its own and can be sent on the same tick
            // as either of the other messages.
            if (showPushNotificationRequest)
            {
                CommunicateRequestPushNotificationPopupMessage();
            }
            // Maintenance takes precedence. With both the maintenance and popup flags set, only
            // the maintenance message is sent.
            if (showMaintenanceMessage)
            {
                CommunicateMaintenanceMessage();
            }
            else if (showPopupMessage)
            {
                CommunicatePopupMessage();
            }
        }

        public void RegisterForMaintenanceMessage(object recipient, Action<MaintenanceMessage> action)
        {
            // WeakReferenceMessenger throws if a recipient is registered twice for the same
            // message type, so a recipient must unregister before registering again.
            WeakReferenceMessenger.Default.Register(recipient, delegate (object _, MaintenanceMessage message)
            {
                action?.Invoke(message);
            });
        }

        public void RegisterForPopupMessage(object recipient, Action<PopupMessage> action)
        {
            WeakReferenceMessenger.Default.Register(recipient, delegate (object _, PopupMessage message)
            {
                action?.Invoke(message);
            });
        }

        public void RegisterForRequestPushNotificationPopupMessage(object recipient, Action<RequestPushNotificationPopupMessage> action)
        {
            WeakReferenceMessenger.Default.Register(recipient, delegate (object _, RequestPushNotificationPopupMessage message)
            {
                action?.Invoke(message);
            });
        }

        public void UnregisterForMaintenanceMessage(object recipient)
        {
            WeakReferenceMessenger.Default.Unregister<MaintenanceMessage>(recipient);
        }

        public void UnregisterForPopupMessage(object recipient)
        {
            WeakReferenceMessenger.Default.Unregister<PopupMessage>(recipient);
        }

        public void UnregisterForRequestPushNotificationPopupMessage(object recipient)
        {
            WeakReferenceMessenger.Default.Unregister<RequestPushNotificationPopupMessage>(recipient);
        }

        private void CommunicateMaintenanceMessage()
        {
            // The text is read at send time, so each tick uses whatever wording is currently
            // configured.
            string messageText = _configService.GetValue<string>(ConfigurationKeys.Message.Maintenance.MessageText, null);
            WeakReferenceMessenger.Default.Send(new MaintenanceMessage(messageText));
        }

        private void CommunicatePopupMessage()
        {
            string title = _configService.GetValue<string>(ConfigurationKeys.Message.Popup.MessageTitle, null);
            string content = _configService.GetValue<string>(ConfigurationKeys.Message.Popup.MessageContent, null);
            WeakReferenceMessenger.Default.Send(new PopupMessage(title, content));
        }

        private void InitializePolling()
        {
            _pollingTimer = new Timer(_timerInterval);
            // Elapsed fires on a thread-pool thread, so these messages are sent off the UI thread
            // and recipients must marshal to it for any UI work.
            _pollingTimer.Elapsed += async delegate
            {
                await CheckRemoteMessagesAsync();
            };
            _pollingTimer.AutoReset = true;
            _pollingTimer.Start();
        }

        public void Dispose()
        {
            // Stopping the timer ends polling. Messenger registrations are left as they are.
            _pollingTimer.Stop();
        }

        private void CommunicateRequestPushNotificationPopupMessage()
        {
            string title = _configService.GetValue<string>(ConfigurationKeys.Message.RequestPushNotificationPopup.RequestPushNotificationTitle, null);
            string description = _configService.GetValue<string>(ConfigurationKeys.Message.RequestPushNotificationPopup.RequestPushNotificationDescription, null);
            // On a tick where it is due, this message is sent before the maintenance or popup
            // message.
            WeakReferenceMessenger.Default.Send(new RequestPushNotificationPopupMessage(title, description));
        }
    }
}
