/*
 * A notification that carries one HostEnvironmentProcessInfo snapshot, including the nullable exit
 * code and the start and end times held inside it.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Services.Contracts.Companion.HostEnvironment.Data;

namespace JaldaLin.Services.Contracts.Companion.HostEnvironment.Notifications
{
	public class HostEnvironmentProcessInfoNotificationMessage : NotificationMessage
	{
		public HostEnvironmentProcessInfo ProcessInfo { get; set; }
	}
}
