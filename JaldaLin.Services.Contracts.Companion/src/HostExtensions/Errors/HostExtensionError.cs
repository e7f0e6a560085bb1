/*
 * A base for host extension errors; it adds no members to Error.
 */
using JaldaLin.Services.Contracts.Companion.General.Errors;

namespace JaldaLin.Services.Contracts.Companion.HostExtensions.Errors
{
	public class HostExtensionError : Error
	{
	}
}
