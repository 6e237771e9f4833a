using Android.OS;

namespace PhoneLibrary
{
    /// <summary>
    /// Defines constants for messages that are passed across the running application
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Constant for the broadcast message producer used to send messages across the running application
        /// </summary>
        public const string NOTIFICATION_BROADCAST_MESSAGING_PRODUCER = "AlarmMessaging1.Notification.Message.Producer";

        /// <summary>
        /// Constant for the broadcast message consumer used to send messages across the running application
        /// </summary>
        public const string NOTIFICATION_BROADCAST_MESSAGING_CONSUMER = "AlarmMessaging1.Notification.Message.Consumer";

        /// <summary>
        /// Constant for the broadcast auto reply message used to send messages across the running application
        /// </summary>
        public const string NOTIFICATION_BROADCAST_MESSAGING_AUTOREPLY = "AlarmMessaging1.Notification.Message.AutoReply";

        /// <summary>
        /// Constant for the broadcast text message used to send messages across the running application
        /// </summary>
        public const string NOTIFICATION_BROADCAST_MESSAGING_TEXT = "AlarmMessaging1.Notification.Message.Text";

        /// <summary>
        /// Constant for the broadcast icon message used to send messages across the running application
        /// </summary>
        public const string NOTIFICATION_BROADCAST_MESSAGING_ICON = "AlarmMessaging1.Notification.Message.Icon";

        /// <summary>
        /// Constant for the broadcast error constant used to send messages across the running application
        /// </summary>
        public const string NOTIFICATION_BROADCAST_MESSAGING_ERROR = "AlarmMessaging1.Notification.Message.Error";

        public const string NOTIFICATION_BROADCAST_MESSAGING_ADDRESS = "AlarmMessaging1.Notification.Message.Address";
    }

}
