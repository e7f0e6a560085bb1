/*
 * Notification message with no fields of its own; only its type marks it.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.Configuration.Notifications
{
    public class ConfigurationKeyRemovedNotificationMessage : NotificationMessage
    {
    }
}
