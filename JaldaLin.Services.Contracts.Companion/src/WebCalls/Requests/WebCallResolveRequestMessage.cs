/*
 * A request with no fields; the call it refers to is not part of the message.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.WebCalls.Requests
{
	public class WebCallResolveRequestMessage : RequestMessage
	{
	}
}
