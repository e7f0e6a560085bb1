/*
 * Describes, as read-only properties, disk locations for global and per-client configuration, the
 * current, next and previous main application versions, updates, the launcher and logs, plus
 * limits on log file size and count.
 */
namespace JaldaLin.Companion.Configuration
{
    public interface IDiskLayoutConfiguration
    {
        string GlobalConfigurationFolderPath { get; }
        string ClientFolderPathFormat { get; }
        string ClientConfigurationFolderPathFormat { get; }
        int ClientConfigurationMaxEmbeddedKeyValueSizeCharacters { get; }

        string MainApplicationCurrentVersionFolderPath { get; }
        string MainApplicationCurrentVersionFilePath { get; }

        string MainApplicationNextVersionFolderPath { get; }
        string MainApplicationPreviousVersionFolderPath { get; }

        string UpdatesFolderPath { get; }
        string CurrentActiveUpdateFolderPath { get; }
        
        string LauncherFolderPath { get; }
        string LauncherFileName { get; }
        string MainAppFileName { get; }
        string LauncherFilePath { get; }

        string LogFolderPath { get; }

        /// <summary>
        /// This is typed long rather than int, so sizes above about two gigabytes can be expressed.
        /// </summary>
        long LogFileSizeBytes { get; }
        int LogFileCount { get; }
    }
}
