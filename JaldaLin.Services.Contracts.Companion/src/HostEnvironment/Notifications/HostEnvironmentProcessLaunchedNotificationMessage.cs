/*
 * A notification that echoes the HostEnvironmentLaunchProcessInfo type sent by the launch request.
 * It adds the same exit code and output fields that HostEnvironmentFailedProcessLaunchError
 * carries.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Services.Contracts.Companion.HostEnvironment.Data;

namespace JaldaLin.Services.Contracts.Companion.HostEnvironment.Notifications
{
	public class HostEnvironmentProcessLaunchedNotificationMessage : NotificationMessage
	{
		public HostEnvironmentLaunchProcessInfo LaunchProcessInfo { get; set; }

		public int? ExitCode { get; set; }

		public string StandardOutput { get; set; }

		public string StandardError { get; set; }
	}
}
