/*
 * A request with no fields, so the watcher it targets cannot be read from the message itself.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.FileWatchers.Requests
{
	public class FileWatcherDestroyRequestMessage : RequestMessage
	{
	}
}
