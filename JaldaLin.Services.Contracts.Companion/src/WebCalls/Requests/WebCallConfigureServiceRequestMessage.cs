/*
 * A request that carries a WebCallServiceConfiguration, which is null until assigned; the
 * configured notification echoes the same type.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;
using JaldaLin.Services.Contracts.Companion.WebCalls.Data;

namespace JaldaLin.Services.Contracts.Companion.WebCalls.Requests
{
	public class WebCallConfigureServiceRequestMessage : RequestMessage
	{
		public WebCallServiceConfiguration ServiceConfiguration { get; set; }
	}
}
