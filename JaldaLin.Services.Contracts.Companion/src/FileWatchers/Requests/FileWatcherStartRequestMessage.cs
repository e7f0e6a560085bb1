/*
 * A request with no fields; the watcher it targets is not part of the message.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.FileWatchers.Requests
{
	public class FileWatcherStartRequestMessage : RequestMessage
	{
	}
}
