/*
 * A base for host UI errors; it adds no members to Error.
 */
using JaldaLin.Services.Contracts.Companion.General.Errors;

namespace JaldaLin.Services.Contracts.Companion.HostUiService.Errors
{
	public class HostUiError : Error
	{
	}
}
