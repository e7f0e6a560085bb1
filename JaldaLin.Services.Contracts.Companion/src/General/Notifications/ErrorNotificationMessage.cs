/*
 * A notification that wraps a single Error; the property accepts any Error subclass, such as
 * WebCallServerError.
 */
using JaldaLin.Services.Contracts.Companion.General.Errors;

namespace JaldaLin.Services.Contracts.Companion.General.Notifications
{
	public class ErrorNotificationMessage : NotificationMessage
	{
		public Error Error { get; set; }
	}
}
