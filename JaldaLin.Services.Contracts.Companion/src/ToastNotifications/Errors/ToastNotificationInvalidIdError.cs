/*
 * A ToastNotificationError subtype with no members; the type alone identifies this error.
 */
namespace JaldaLin.Services.Contracts.Companion.ToastNotifications.Errors
{
	public class ToastNotificationInvalidIdError : ToastNotificationError
	{
	}
}
