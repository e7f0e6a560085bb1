/*
 * Notification message carrying one configuration entry; it also implements
 * IMinimumLoggableMessage, an interface it shares with the set-key request and the file-contents
 * read and write messages.
 */
using JaldaLin.Services.Contracts.Companion.Configuration.Data;
using JaldaLin.Services.Contracts.Companion.General;
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.Configuration.Notifications
{
    public class ConfigurationKeySetNotificationMessage : NotificationMessage, IMinimumLoggableMessage
    {
        public ClientConfigurationEntryData Data { get; set; }
    }
}
