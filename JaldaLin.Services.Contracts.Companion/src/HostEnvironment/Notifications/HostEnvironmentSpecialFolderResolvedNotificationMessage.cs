/*
 * A notification that pairs a System.Environment.SpecialFolder enum value with a path string, so
 * the response names the folder it answers for.
 */
using System;
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.HostEnvironment.Notifications
{
	public class HostEnvironmentSpecialFolderResolvedNotificationMessage : NotificationMessage
	{
		public Environment.SpecialFolder SpecialFolder { get; set; }
		
		public string SpecialFolderPath { get; set; }
	}
}
