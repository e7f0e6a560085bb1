/*
 * A notification that carries progress as an int; this type places no range on the value.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.WebCalls.Notifications
{
	public class WebCallProgressNotificationMessage : NotificationMessage
	{
		public int ProgressPercentage { get; set; }
	}
}
