/*
 * A request that carries a FileWatcherConfiguration; like any reference-typed auto-property, the
 * property is null until it is assigned.
 */
using JaldaLin.Services.Contracts.Companion.FileWatchers.Data;
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.FileWatchers.Requests
{
	public class FileWatcherSetRequestMessage : RequestMessage
	{
		public FileWatcherConfiguration FileWatcherConfiguration { get; set; }
	}
}
