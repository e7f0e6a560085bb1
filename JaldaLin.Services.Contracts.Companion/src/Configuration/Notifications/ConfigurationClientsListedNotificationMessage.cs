/*
 * Notification message carrying client identifiers as a string array.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.Configuration.Notifications
{
    public class ConfigurationClientsListedNotificationMessage : NotificationMessage
    {
        /// <summary>
        /// A null array and an empty array are different values here.
        /// </summary>
        public string[] ClientIds { get; set; }
    }
}
