/*
 * A request with no fields; the toast it targets is not part of the message.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.ToastNotifications.Requests
{
	public class ToastNotificationDestroyRequestMessage : RequestMessage
	{
	}
}
