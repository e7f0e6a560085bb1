/*
 * A request with no fields; the process it asks about is not part of the message.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.HostEnvironment.Requests
{
	public class HostEnvironmentGetProcessInfoRequestMessage : RequestMessage
	{
	}
}
