/*
 * A request with no fields; the extension it targets is not part of the message.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.HostExtensions.Requests
{
	public class HostExtensionRemoveExtensionRequestMessage : RequestMessage
	{
	}
}
