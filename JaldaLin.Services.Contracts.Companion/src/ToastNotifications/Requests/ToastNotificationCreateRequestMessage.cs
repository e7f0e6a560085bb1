/*
 * A request that carries a ToastNotificationConfiguration, which is null until assigned; the
 * created notification echoes the same type.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;
using JaldaLin.Services.Contracts.Companion.ToastNotifications.Data;

namespace JaldaLin.Services.Contracts.Companion.ToastNotifications.Requests
{
	public class ToastNotificationCreateRequestMessage : RequestMessage
	{
		public ToastNotificationConfiguration ToastNotificationConfiguration { get; set; }
	}
}
