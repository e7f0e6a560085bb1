/*
 * Global configuration listing registered clients, with a copy method that duplicates the array
 * and each client entry.
 */
using JaldaLin.Services.Contracts.Companion.Configuration.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace JaldaLin.Companion.Configuration
{
	public class GlobalConfigurationData
	{
		public GlobalConfigurationClientData[]? RegisteredClients { get; set; }


		[return: NotNull]
		public GlobalConfigurationData DeepClone()
		{
			// A null RegisteredClients stays null in the copy; otherwise each entry is replaced by
			// its own Clone() result in a new array.
			var result = new GlobalConfigurationData
				     {
					     RegisteredClients =
						     RegisteredClients?.Select(
							     clientInfo => clientInfo.Clone()
						     ).ToArray()
				     };

			return result;
		}
	}
}
