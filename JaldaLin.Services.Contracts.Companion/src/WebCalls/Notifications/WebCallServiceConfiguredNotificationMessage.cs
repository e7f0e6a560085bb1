/*
 * A notification that carries a WebCallServiceConfiguration, the same type that
 * WebCallConfigureServiceRequestMessage sends.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Services.Contracts.Companion.WebCalls.Data;

namespace JaldaLin.Services.Contracts.Companion.WebCalls.Notifications
{
	public class WebCallServiceConfiguredNotificationMessage : NotificationMessage
	{
		public WebCallServiceConfiguration ServiceConfiguration { get; set; }
	}
}
