/*
 * A context that carries a process id as an int; when it is never set, the id reads as zero.
 */
using JaldaLin.Services.Contracts.Companion.General.Contexts;

namespace JaldaLin.Services.Contracts.Companion.HostEnvironment.Contexts
{
	public class HostEnvironmentProcessIdentityMessageContext : MessageContext
	{
		public int ProcessId { get; set; }
	}
}
