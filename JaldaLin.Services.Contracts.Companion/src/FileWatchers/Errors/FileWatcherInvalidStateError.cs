/*
 * A FileWatcherError subtype with no members; the type alone distinguishes this error from its
 * siblings.
 */
namespace JaldaLin.Services.Contracts.Companion.FileWatchers.Errors
{
	public class FileWatcherInvalidStateError : FileWatcherError
	{
	}
}
