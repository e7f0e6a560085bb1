/*
 * A HostExtensionError subtype with no members; the type alone identifies this error.
 */
namespace JaldaLin.Services.Contracts.Companion.HostExtensions.Errors
{
	public class HostExtensionInvalidStateError : HostExtensionError
	{
	}
}
