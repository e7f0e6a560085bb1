/*
 * A notification that lists process ids as an int array; a null array and an empty array are
 * distinct.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.HostEnvironment.Notifications
{
	public class HostEnvironmentProcessesListedNotificationMessage : NotificationMessage
	{
		public int[] ProcessIds { get; set; }
	}
}
