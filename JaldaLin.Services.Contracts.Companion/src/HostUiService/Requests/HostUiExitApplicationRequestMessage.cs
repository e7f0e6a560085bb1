/*
 * A request with one flag, RestartRequested, which is false unless set.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.HostUiService.Requests
{
	public class HostUiExitApplicationRequestMessage : RequestMessage
	{
		public bool RestartRequested { get; set; }
	}
}
