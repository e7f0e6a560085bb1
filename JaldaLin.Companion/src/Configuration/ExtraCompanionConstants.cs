/*
 * Groups fixed strings as const fields: two plain subfolder names and a set of tokens, each
 * wrapped in percent signs and carrying a Companion prefix.
 */
namespace JaldaLin.Companion.Configuration
{
    public static class ExtraCompanionConstants
    {
        public const string StartupSubFolderName = "Startup";
        public const string UninstallSubFolderName = "Uninstall";

        /// <summary>
        /// Being const, each value is copied into every assembly that reads it at compile time, so
        /// changing one needs those assemblies rebuilt.
        /// </summary>
        public const string MainApplicationFileNameAlias = "%CompanionMainApplicationFileName%";

        public const string MainApplicationCurrentVersionFilePathAlias =
            "%CompanionMainApplicationCurrentVersionFilePath%";

        public const string MainApplicationVersionAlias = "%CompanionMainApplicationCurrentVersion%";

        public const string LauncherVersionAlias = "%CompanionLauncherVersion%";
        public const string LauncherFileNameAlias = "%CompanionLauncherFileName%";
        public const string LauncherFilePathAlias = "%CompanionLauncherFilePath%";
        public const string UpdatesFolderPathAlias = "%CompanionUpdatesFolderPath%";
        public const string NewGuidAlias = "%CompanionNewGuid%";
        public const string ClientDataFolder = "%CompanionClientDataFolderPath%";
    }
}
