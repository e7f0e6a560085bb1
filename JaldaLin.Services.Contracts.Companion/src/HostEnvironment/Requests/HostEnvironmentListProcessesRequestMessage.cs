/*
 * A request with a single optional string filter on process names, which is null when unset.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.HostEnvironment.Requests
{
	public class HostEnvironmentListProcessesRequestMessage : RequestMessage
	{
		public string ProcessNameFilter { get; set; }
	}
}
