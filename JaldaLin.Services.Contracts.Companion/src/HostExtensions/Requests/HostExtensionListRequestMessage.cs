/*
 * A request that carries one HostExtensionType value; when it is never set, it holds that type's
 * default value.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;
using JaldaLin.Services.Contracts.Companion.HostExtensions.Data;

namespace JaldaLin.Services.Contracts.Companion.HostExtensions.Requests
{
	public class HostExtensionListRequestMessage : RequestMessage
	{
		public HostExtensionType ExtensionType { get; set; }
	}
}
