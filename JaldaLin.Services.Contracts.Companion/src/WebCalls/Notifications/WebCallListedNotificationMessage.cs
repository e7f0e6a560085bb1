/*
 * A notification that lists web call ids as a string array; a null array and an empty array are
 * distinct.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.WebCalls.Notifications
{
	public class WebCallListedNotificationMessage : NotificationMessage
	{
		public string[] WebCallIds { get; set; }
	}
}
