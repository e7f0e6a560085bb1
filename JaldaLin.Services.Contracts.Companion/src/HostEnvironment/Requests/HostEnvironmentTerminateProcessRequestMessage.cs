/*
 * A request with one flag, KillProcess, which is false unless set; no process id is carried here.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.HostEnvironment.Requests
{
	public class HostEnvironmentTerminateProcessRequestMessage : RequestMessage
	{
		public bool KillProcess { get; set; }
	}
}
