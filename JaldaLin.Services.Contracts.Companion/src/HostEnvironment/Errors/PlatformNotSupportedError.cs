/*
 * A HostEnvironmentError subtype with no members; the type alone identifies this error.
 */
namespace JaldaLin.Services.Contracts.Companion.HostEnvironment.Errors
{
	public class PlatformNotSupportedError : HostEnvironmentError
	{
	}
}
