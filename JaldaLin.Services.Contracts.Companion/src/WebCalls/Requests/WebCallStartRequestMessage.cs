/*
 * A request that carries one WebCallConfiguration describing the call, which is null until
 * assigned.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;
using JaldaLin.Services.Contracts.Companion.WebCalls.Data;

namespace JaldaLin.Services.Contracts.Companion.WebCalls.Requests
{
	public class WebCallStartRequestMessage : RequestMessage
	{
		public WebCallConfiguration CallConfiguration { get; set; }
	}
}
