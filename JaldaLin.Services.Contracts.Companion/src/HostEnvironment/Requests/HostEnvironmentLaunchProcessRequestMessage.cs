/*
 * A request that carries one HostEnvironmentLaunchProcessInfo, the same type that the launched
 * notification echoes back.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;
using JaldaLin.Services.Contracts.Companion.HostEnvironment.Data;

namespace JaldaLin.Services.Contracts.Companion.HostEnvironment.Requests
{
	public class HostEnvironmentLaunchProcessRequestMessage : RequestMessage
	{
		public HostEnvironmentLaunchProcessInfo LaunchProcessInfo { get; set; }
	}
}
