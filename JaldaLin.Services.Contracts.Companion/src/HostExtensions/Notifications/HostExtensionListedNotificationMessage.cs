/*
 * A notification that returns extension ids as a string array; it carries ids only, not
 * HostExtensionConfiguration objects.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Services.Contracts.Companion.HostExtensions.Data;

namespace JaldaLin.Services.Contracts.Companion.HostExtensions.Notifications
{
	public class HostExtensionListedNotificationMessage : NotificationMessage
	{
		public string[] HostExtensionIds { get; set; }
	}
}
