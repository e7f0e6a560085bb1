/*
 * A context that identifies a web call by a single string id, which is null when unset.
 */
using JaldaLin.Services.Contracts.Companion.General.Contexts;

namespace JaldaLin.Services.Contracts.Companion.WebCalls.Contexts
{
	public class WebCallIdentityMessageContext : MessageContext
	{
		public string WebCallId { get; set; }
	}
}
