/*
 * Notification message carrying one GlobalConfigurationClientData, distinguished from the resolved
 * notification only by its type.
 */
using JaldaLin.Services.Contracts.Companion.Configuration.Data;
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.Configuration.Notifications
{
    public class ConfigurationClientRegisteredNotificationMessage : NotificationMessage
    {
        /// <summary>
        /// Holds a reference to the data object; a receiver that needs to change it can call Clone
        /// first and edit the copy.
        /// </summary>
        public GlobalConfigurationClientData ClientConfiguration { get; set; }
    }
}
