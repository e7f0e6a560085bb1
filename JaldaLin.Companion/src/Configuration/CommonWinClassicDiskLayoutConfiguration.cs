/*
 * Works out where the Windows Classic build keeps its files: the launcher and main application
 * executables, folders for the current, next and previous main application versions, and folders
 * for logs, data, client configuration and updates. Almost every path is built under
 * ApplicationRootFolder, which a derived class supplies along with LogFolderName. The
 * current-version and launcher folders first look beside the assembly holding this class, and fall
 * back under the root only when the expected executable is not there. The file-path properties
 * reuse those folder properties, so overriding a folder also moves its file path.
 */
using System.IO;

using JaldaLin.Extensions;

namespace JaldaLin.Companion.Configuration
{
    public abstract class CommonWinClassicDiskLayoutConfiguration
    {
        public string LauncherFileName
        {
            get { return "JaldaLin.Companion.Launcher.WinClassic.exe"; }
        }

        public string MainAppFileName
        {
            get { return "JaldaLin.Companion.Application.WinClassic.exe"; }
        }

        /// <summary>
        /// The file check runs on every read. For example, if the assembly directory is C:\X and
        /// C:\X\JaldaLin.Companion.Application.WinClassic.exe exists, the result is C:\X. Otherwise
        /// it is &lt;root&gt;\MainAppCurrent, whether or not that folder exists.
        /// </summary>
        public virtual string MainApplicationCurrentVersionFolderPath
        {
            get
            {
                string folder = typeof(JaldaLin.Companion.Configuration.CommonWinClassicDiskLayoutConfiguration).Assembly.GetDirectory()!;
                if (!File.Exists(Path.Combine(folder, MainAppFileName)))
                {
                    folder = Path.Combine(ApplicationRootFolder, "MainAppCurrent");
                }

                return folder;
            }
        }

        /// <summary>
        /// Uses the same probe as the current-version folder, but checks for the launcher
        /// executable and falls back to &lt;root&gt;\Launcher.
        /// </summary>
        public virtual string LauncherFolderPath
        {
            get
            {
                string folder = typeof(JaldaLin.Companion.Configuration.CommonWinClassicDiskLayoutConfiguration).Assembly.GetDirectory()!;
                if (!File.Exists(Path.Combine(folder, LauncherFileName)))
                {
                    folder = Path.Combine(ApplicationRootFolder, "Launcher");
                }

                return folder;
            }
        }

        public string MainApplicationCurrentVersionFilePath
        {
            get
            {
                return Path.Combine(MainApplicationCurrentVersionFolderPath, MainAppFileName);
            }
        }

        public string MainApplicationNextVersionFolderPath
        {
            get
            {
                return Path.Combine(ApplicationRootFolder, "MainAppNext");
            }
        }

        public string MainApplicationPreviousVersionFolderPath
        {
            get
            {
                return Path.Combine(ApplicationRootFolder, "MainAppPrevious");
            }
        }

        /// <summary>
        /// Derived classes supply this. Changing it moves the logs, data, updates and version
        /// folders together, as well as the fallback folders.
        /// </summary>
        protected abstract string ApplicationRootFolder
        {
            get;
        }

        protected abstract string LogFolderName
        {
            get;
        }

        public string LogFolderPath
        {
            get
            {
                // For example, a root of C:\R and a log folder name of Main give C:\R\Logs\Main.
                return Path.Combine(ApplicationRootFolder, "Logs", LogFolderName);
            }
        }

        // These settings for Windows Classic.
        public long LogFileSizeBytes
        {
            get
            {
                // This is one million bytes in decimal, not 1 MiB.
                return 1000000L;
            }
        }

        // These settings for Windows Classic.
        public int LogFileCount
        {
            get
            {
                return 5;
            }
        }

        public string GlobalConfigurationFolderPath
        {
            get
            {
                return Path.Combine(ApplicationRootFolder, "Data");
            }
        }

        /// <summary>
        /// Path.Combine keeps {0} as a literal path segment. Callers must format it with a client
        /// value, for example string.Format, to get &lt;root&gt;\Data\&lt;client&gt;.
        /// </summary>
        public string ClientFolderPathFormat
        {
            get
            {
                return Path.Combine(ApplicationRootFolder, "Data", "{0}");
            }
        }

        public string ClientConfigurationFolderPathFormat
        {
            get
            {
                // The result still holds the {0} placeholder (<root>\Data\{0}\Configuration), so
                // it must be formatted the same way as ClientFolderPathFormat.
                return Path.Combine(ClientFolderPathFormat, "Configuration");
            }
        }

        public int ClientConfigurationMaxEmbeddedKeyValueSizeCharacters
        {
            get
            {
                return 100;
            }
        }

        public string UpdatesFolderPath
        {
            get
            {
                return Path.Combine(ApplicationRootFolder, "Updates");
            }
        }

        public string CurrentActiveUpdateFolderPath
        {
            get
            {
                // This is a separate folder from UpdatesFolderPath, although both sit directly
                // under the root.
                return Path.Combine(ApplicationRootFolder, "ActiveUpdate");
            }
        }

        public string LauncherFilePath
        {
            get
            {
                // This path depends on the launcher-folder probe, so it can point beside the
                // assembly or under <root>\Launcher.
                return Path.Combine(LauncherFolderPath, LauncherFileName);
            }
        }
    }
}
