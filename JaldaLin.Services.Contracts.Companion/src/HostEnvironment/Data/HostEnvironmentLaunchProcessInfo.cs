/*
 * Describes how to launch a process. Several limits are nullable, so a missing value can be told
 * apart from zero. The System.Diagnostics import supplies the ProcessWindowStyle type used by
 * WindowStyle.
 */
using System.Diagnostics;

namespace JaldaLin.Services.Contracts.Companion.HostEnvironment.Data
{
	public class HostEnvironmentLaunchProcessInfo
	{
		public string FileName { get; set; }
		
		/// <summary>
		/// Arguments arrive as an array of separate strings, not as one command line.
		/// </summary>
		public string[] Arguments { get; set; }
		
		public bool CreateNoWindow { get; set; }
		
		public bool UseShellExecute { get; set; }

		public bool RedirectStandardOutput { get; set; }
		
		/// <summary>
		/// Nullable, so a missing character limit is distinct from a limit of 0.
		/// </summary>
		public int? MaxRedirectStandardOutputCharacters { get; set; }
		
		public bool RedirectStandardError { get; set; }
		
		public int? MaxRedirectStandardErrorCharacters { get; set; }
		
		public bool FailIfStandardErrorContainsData { get; set; }
		
		public ProcessWindowStyle? WindowStyle { get; set; }

		public string Verb { get; set; }
		
		public string WorkingDirectory { get; set; }
		
		/// <summary>
		/// Nullable, so a missing monitoring limit is distinct from 0 milliseconds.
		/// </summary>
		public int? MaxMonitoringMilliseconds { get; set; }
		
		public bool FailIfNotExitedAfterMaxMonitoring { get; set; }
		
		/// <summary>
		/// An array of exit codes; null and empty are distinct values for this property.
		/// </summary>
		public int[] SuccessExitCodes { get; set; }
	}
}
