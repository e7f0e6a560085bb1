/*
 * A request that carries the navigation URI as a plain, unparsed string.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.HostUiService.Requests
{
	public class HostUiNavigateUrlRequestMessage : RequestMessage
	{
		public string NavigationUri { get; set; }
	}
}
