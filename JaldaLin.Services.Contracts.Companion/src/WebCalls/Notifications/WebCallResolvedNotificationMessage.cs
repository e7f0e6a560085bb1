/*
 * A notification that carries a WebCallConfiguration, the same type that the start request and the
 * started notification use.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Services.Contracts.Companion.WebCalls.Data;

namespace JaldaLin.Services.Contracts.Companion.WebCalls.Notifications
{
	public class WebCallResolvedNotificationMessage : NotificationMessage
	{
		public WebCallConfiguration CallConfiguration { get; set; }
	}
}
