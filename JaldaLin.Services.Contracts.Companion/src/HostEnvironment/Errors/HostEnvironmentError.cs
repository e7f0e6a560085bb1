/*
 * A base for host environment errors; it adds no members to Error.
 */
using JaldaLin.Services.Contracts.Companion.General.Errors;

namespace JaldaLin.Services.Contracts.Companion.HostEnvironment.Errors
{
	public class HostEnvironmentError : Error
	{
	}
}
