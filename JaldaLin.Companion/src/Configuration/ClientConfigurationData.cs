/*
 * Plain data holders for a client's configuration: a list of named string values, each flagged as
 * encrypted and/or external.
 */
using System;

namespace JaldaLin.Companion.Configuration
{
	public sealed class ClientConfigurationData
	{
		/// <summary>
		/// Defaults to an empty array, so a new instance never exposes a null list.
		/// </summary>
		public ClientConfigurationDataKeyValue[] KeyValues { get; set; } = Array.Empty<ClientConfigurationDataKeyValue>();
	}


	public sealed class ClientConfigurationDataKeyValue
	{
		public String? Name { get; set; }

		public String? Value { get; set; }

		public Boolean IsEncrypted { get; set; }

		public Boolean IsExternal { get; set; }
	}
}
