/*
 * One server-reported error, held as four strings, with its content kept in serialized form.
 */
using System;

namespace JaldaLin.Services.Contracts.Companion.WebCalls.Data
{
	public class WebCallServerErrorInfo
	{
		public string Type { get; set; }
		
		public string SerializedContent { get; set; }

		public string Message { get; set; }

		public string Details { get; set; }
	}
}
