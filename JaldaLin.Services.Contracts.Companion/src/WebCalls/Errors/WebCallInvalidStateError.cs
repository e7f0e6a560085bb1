/*
 * A WebCallError subtype with no members; the type alone identifies this error.
 */
namespace JaldaLin.Services.Contracts.Companion.WebCalls.Errors
{
	public class WebCallInvalidStateError : WebCallError
	{
	}
}
