/*
 * Names the string keys used to look up configuration values. They are grouped in nested static
 * classes by area: maintenance message, popup message, push-notification request popup and landing
 * page.
 */
namespace Caldelor.Business.Mobile.Configuration;

public static class ConfigurationKeys
{
    public static class Message
    {
        public static class Maintenance
        {
            public static string ShowMaintenanceMessage = "maintenance_show_message";
            
            public static string MessageText = "maintenance_message_text";           
        }

        public static class Popup
        {
            public static string ShowPopupMessage = "popup_show_message";  
            public static string MessageTitle = "popup_message_title"; 
            public static string MessageContent = "popup_message_content";            
        }

        /// <summary>
        /// None of these three keys has an entry in ConfigurationDefaults, so the table from
        /// GetDefaultValues holds no value for them.
        /// </summary>
        public static class RequestPushNotificationPopup
        {
            public static string ShowPushNotificationRequest = "show_push_notification_request";
            public static string RequestPushNotificationTitle = "request_push_notification_title";
            public static string RequestPushNotificationDescription = "request_push_notification_description";
        }
       
    }
    
    public static class LandingPage
    {
        public static string CalibrationButtonEnabled = "landing_calibration_enabled";
        

    }
    
}
