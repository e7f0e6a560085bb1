/*
 * Settings for the whole web call service: a base URL, an int API version, an optional timeout in
 * seconds, user-agent name and version, and an authentication token and secret.
 * WebCallConfiguration has its own separate RequestTimeoutSeconds.
 */
namespace JaldaLin.Services.Contracts.Companion.WebCalls.Data
{
	public class WebCallServiceConfiguration
	{
		public string WebApiBaseUrl { get; set; }
		
		public int WebApiVersion { get; set; }

		public int? RequestTimeoutSeconds { get; set; }

		public string UserAgentApplicationName { get; set; }

		public string UserAgentApplicationVersion { get; set; }

		public string AuthenticationToken { get; set; }

		public string AuthenticationSecret { get; set; }
	}
}
