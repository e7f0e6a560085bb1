/*
 * Toast settings: a lifetime in whole seconds as an int, message text, a message type and a title.
 */
namespace JaldaLin.Services.Contracts.Companion.ToastNotifications.Data
{
	public class ToastNotificationConfiguration
	{
		public int TimeToLiveSeconds { get; set; }
		public string Message { get; set; }
		public ToastNotificationMessageType MessageType { get; set; }
		public string Title { get; set; }
	}
}
