/*
 * Notification message carrying one configuration entry; IsEncrypted on that entry tells whether
 * Value holds encrypted text.
 */
using JaldaLin.Services.Contracts.Companion.Configuration.Data;
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.Configuration.Notifications
{
    public class ConfigurationKeyResolvedNotificationMessage : NotificationMessage
    {
        public ClientConfigurationEntryData Data { get; set; }
    }
}
