/*
 * A web call error that holds an array of WebCallServerErrorInfo entries, so one failure can
 * report several server errors.
 */
using JaldaLin.Services.Contracts.Companion.WebCalls.Data;

namespace JaldaLin.Services.Contracts.Companion.WebCalls.Errors
{
	public class WebCallServerError : WebCallError
	{
		public WebCallServerErrorInfo[] Errors { get; set; }
	}
}
