/*
 * A FileWatcherError subtype with no members; only its type tells it apart from its sibling
 * errors.
 */
namespace JaldaLin.Services.Contracts.Companion.FileWatchers.Errors
{
	public class FileWatcherInvalidIdError : FileWatcherError
	{
	}
}
