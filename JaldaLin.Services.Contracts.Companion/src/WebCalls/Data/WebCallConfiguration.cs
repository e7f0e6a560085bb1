/*
 * Describes one web call: its type, URI, optional per-call timeout, query parameters, body, extra
 * headers and a file lock token id.
 */
using System.Collections.Generic;

namespace JaldaLin.Services.Contracts.Companion.WebCalls.Data
{
	public class WebCallConfiguration
	{
		public WebCallType CallType { get; set; }

		public string CallUri { get; set; }

		public int? RequestTimeoutSeconds { get; set; }

		/// <summary>
		/// A string-to-string dictionary, so each query key holds exactly one value.
		/// </summary>
		public Dictionary<string, string> RequestQueryStringParameters { get; set; }

		public string RequestBody { get; set; }

		/// <summary>
		/// Each header name maps to an array, so one header can carry several values.
		/// </summary>
		public Dictionary<string, string[]> AdditionalCallHeaders { get; set; }

		public string FileLockTokenId { get; set; }
	}
}
