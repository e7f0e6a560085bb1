/*
 * Base type for file watcher errors; it derives from Error and adds no members, so each subclass
 * holds only DisplayMessage and Details.
 */
using JaldaLin.Services.Contracts.Companion.General.Errors;

namespace JaldaLin.Services.Contracts.Companion.FileWatchers.Errors
{
	public class FileWatcherError : Error
	{
	}
}
