/*
 * A request that carries a HostExtensionConfiguration, which is null until assigned; the set
 * notification uses the same type.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;
using JaldaLin.Services.Contracts.Companion.HostExtensions.Data;

namespace JaldaLin.Services.Contracts.Companion.HostExtensions.Requests
{
	public class HostExtensionSetRequestMessage : RequestMessage
	{
		public HostExtensionConfiguration ExtensionConfiguration { get; set; }
	}
}
