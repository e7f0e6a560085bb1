/*
 * Holds one service setting, a file lock timeout measured in seconds.
 */
namespace JaldaLin.Services.Contracts.Companion.FileSystem.Data
{
    public class FileSystemServiceConfiguration
    {
        public int FileLockTimeoutSeconds { get; set; }
    }
}
