/*
 * An error type that adds no members to FileWatcherError, so only its type sets it apart.
 */
namespace JaldaLin.Services.Contracts.Companion.FileWatchers.Errors
{
	public class FileWatcherDuplicateError : FileWatcherError
	{
	}
}
