/*
 * A context that identifies a host extension by a string id together with a HostExtensionType.
 * HostExtensionListRequestMessage carries that same type.
 */
using JaldaLin.Services.Contracts.Companion.General.Contexts;
using JaldaLin.Services.Contracts.Companion.HostExtensions.Data;

namespace JaldaLin.Services.Contracts.Companion.HostExtensions.Contexts
{
	public class HostExtensionIdentityMessageContext : MessageContext
	{
		public string ExtensionId { get; set; }

		public HostExtensionType ExtensionType { get; set; }
	}
}
