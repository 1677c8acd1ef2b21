/*
 * Broadcasts debug text through the shared weak-reference messenger. Recipients register a
 * callback for DebugMessage, and ShowDebugMessage sends one to each registered recipient. The tag
 * becomes the message title and the text becomes its content. Because the messenger holds
 * recipients weakly, registering does not keep a recipient alive.
 */
using System;
using CommunityToolkit.Mvvm.Messaging;
namespace Caldelor.Business.Mobile.Services.Messages.DebugMessaging
{
    public static class DebugMessagingService
    {
        public static void RegisterForDebugMessage(object recipient, Action<DebugMessage> action)
        {
            WeakReferenceMessenger.Default.Register(recipient, delegate (object _, DebugMessage message)
            {
                action?.Invoke(message);
            });
        }

        public static void UnregisterForDebugMessage(object recipient)
        {
            WeakReferenceMessenger.Default.Unregister<DebugMessage>(recipient);
        }

        public static void ShowDebugMessage(string message, string tag = "Debug")
        {
            CommunicateDebugMessage(tag, message);
        }

        private static void CommunicateDebugMessage(string title, string content)
        {
            WeakReferenceMessenger.Default.Send(new DebugMessage(title, content));
        }
    }
}
