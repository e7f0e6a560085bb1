/*
 * A notification that carries a HostExtensionConfiguration, the same type that
 * HostExtensionSetRequestMessage sends.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Services.Contracts.Companion.HostExtensions.Data;

namespace JaldaLin.Services.Contracts.Companion.HostExtensions.Notifications
{
	public class HostExtensionSetNotificationMessage : NotificationMessage
	{
		public HostExtensionConfiguration ExtensionConfiguration { get; set; }
	}
}
