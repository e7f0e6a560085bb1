/*
 * A notification that echoes the WebCallConfiguration type sent by WebCallStartRequestMessage.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Services.Contracts.Companion.WebCalls.Data;

namespace JaldaLin.Services.Contracts.Companion.WebCalls.Notifications
{
	public class WebCallStartedNotificationMessage : NotificationMessage
	{
		public WebCallConfiguration CallConfiguration { get; set; }
	}
}
