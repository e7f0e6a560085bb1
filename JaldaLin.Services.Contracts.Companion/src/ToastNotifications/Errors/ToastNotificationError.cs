/*
 * A base for toast notification errors; it adds no members to Error.
 */
using JaldaLin.Services.Contracts.Companion.General.Errors;

namespace JaldaLin.Services.Contracts.Companion.ToastNotifications.Errors
{
	public class ToastNotificationError : Error
	{
	}
}
