/*
 * A snapshot of a process. The exit code and the start and end times are nullable, and the launch
 * details reuse HostEnvironmentLaunchProcessInfo.
 */
using System;

namespace JaldaLin.Services.Contracts.Companion.HostEnvironment.Data
{
	public class HostEnvironmentProcessInfo
	{
		public bool HasExited { get; set; }
		
		public int? ExitCode { get; set; }
		
		public string MainWindowTitle { get; set; }
		
		public HostEnvironmentLaunchProcessInfo PartialLaunchInformation { get; set; }
		
		/// <summary>
		/// DateTimeOffset stores the UTC offset together with the time.
		/// </summary>
		public DateTimeOffset? StartTime { get; set; }
		
		public DateTimeOffset? EndTime { get; set; }
	}
}
