/*
 * A notification that holds a client id plus version, platform and workspace figures. Each version
 * is split into separate int parts. Every int defaults to zero, so an unset field looks the same
 * as a real zero.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.HostHandshake.Notifications
{
	public class HandshakeNotificationMessage : NotificationMessage
	{
		public string ClientId { get; set; }

		public int ApplicationHostAppMajorVersion { get; set; }

		public int ApplicationHostAppMinorVersion { get; set; }

		public int ApplicationHostAppBuildVersion { get; set; }

		/// <summary>
		/// False both for a 32-bit host and when the field is never set.
		/// </summary>
		public bool ApplicationHostApp64Bit { get; set; }

		public int ApplicationHostLauncherMajorVersion { get; set; }

		public int ApplicationHostLauncherMinorVersion { get; set; }

		/// <summary>
		/// One whole-number API version, unlike the app and launcher versions, which are split into
		/// parts.
		/// </summary>
		public int ApplicationHostApiVersion { get; set; }
		
		public OperatingSystemPlatform OperatingSystemPlatform { get; set; }

		public int OperatingSystemMajorVersion { get; set; }
		
		public int OperatingSystemMinorVersion { get; set; }
		
		/// <summary>
		/// The workspace size is held as two ints; this type does not fix their units.
		/// </summary>
		public int WorkspaceWidth { get; set; }
		
		public int WorkspaceHeight { get; set; }
	}
}
