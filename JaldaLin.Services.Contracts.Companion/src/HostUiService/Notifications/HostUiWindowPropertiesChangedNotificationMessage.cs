/*
 * A notification that reports window state as non-nullable bools and ints, so every field always
 * has a value. This differs from the set request, whose fields are nullable. The location, size,
 * minimum size and maximum size each appear as a separate int pair.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.HostUiService.Notifications
{
	public class HostUiWindowPropertiesChangedNotificationMessage : NotificationMessage
	{
		public bool IsVisible { get; set; }

		public bool HasFocus { get; set; }

		public bool IsMaximized { get; set; }

		public bool IsMinimized { get; set; }

		public int LocationLeft { get; set; }

		public int LocationTop { get; set; }

		public int SizeWidth { get; set; }

		public int SizeHeight { get; set; }

		public int MinSizeWidth { get; set; }

		public int MinSizeHeight { get; set; }

		public int MaxSizeWidth { get; set; }

		public int MaxSizeHeight { get; set; }
	}
}
