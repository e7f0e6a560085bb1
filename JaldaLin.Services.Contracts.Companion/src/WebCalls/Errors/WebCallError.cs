/*
 * A base for web call errors; it adds no members to Error.
 */
using JaldaLin.Services.Contracts.Companion.General.Errors;

namespace JaldaLin.Services.Contracts.Companion.WebCalls.Errors
{
	public class WebCallError : Error
	{
	}
}
