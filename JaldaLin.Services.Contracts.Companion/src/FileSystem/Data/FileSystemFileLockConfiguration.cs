/*
 * Class with no members; only its type is used in the lock messages.
 */
namespace JaldaLin.Services.Contracts.Companion.FileSystem.Data
{
    public class FileSystemFileLockConfiguration
    {
    }
}
