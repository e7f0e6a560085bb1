/*
 * A host environment error that also carries a nullable exit code plus captured standard output
 * and standard error text.
 */
namespace JaldaLin.Services.Contracts.Companion.HostEnvironment.Errors
{
	public class HostEnvironmentFailedProcessLaunchError : HostEnvironmentError
	{
		public int? ExitCode { get; set; }
		
		public string StandardOutput { get; set; }
		
		public string StandardError { get; set; }
	}
}
