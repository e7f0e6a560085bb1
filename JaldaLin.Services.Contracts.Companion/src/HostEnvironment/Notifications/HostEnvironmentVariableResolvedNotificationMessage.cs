/*
 * A notification that pairs a variable name with its value. Both are strings, so a missing value
 * and an empty value stay distinct.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.HostEnvironment.Notifications
{
	public class HostEnvironmentVariableResolvedNotificationMessage : NotificationMessage
	{
		public string VariableName { get; set; }
		
		public string VariableValue { get; set; }
	}
}
