/*
 * A request that carries one variable name as a string, which is null until assigned.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.HostEnvironment.Requests
{
	public class HostEnvironmentResolveEnvironmentVariableRequestMessage : RequestMessage
	{
		public string VariableName { get; set; }
	}
}
