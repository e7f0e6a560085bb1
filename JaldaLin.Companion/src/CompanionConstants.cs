/*
 * Shared string constants: the file names of a signed action set and of its signature, the
 * extension of offline client configuration files, and percent-delimited alias tokens that name
 * companion folders.
 */
using System;

namespace JaldaLin.Companion
{
    public static class CompanionConstants
    {
        /// <summary>
        /// GlobalCompanionUpdatePackagingService writes and reads the action set JSON under this
        /// name inside a package folder, with the Base64 signature stored beside it under
        /// DefaultActionSetSignatureFileName.
        /// </summary>
        public const String DefaultActionSetFileName = "actions.act";

        public const String DefaultActionSetSignatureFileName = "actions.sgn";

        public const String OfflineClientConfigurationFileExtension = ".dfc";

        public const String ExecutingActionSetFolderPathAlias = "%CompanionExecutingActionSetFolderPath%";

        public const String MainApplicationCurrentVersionFolderPathAlias = "%CompanionMainApplicationCurrentVersionFolderPath%";

        public const String MainApplicationNextVersionFolderPathAlias = "%CompanionMainApplicationNextVersionFolderPath%";

        public const String MainApplicationPreviousVersionFolderPathAlias = "%CompanionMainApplicationPreviousVersionFolderPath%";

        public const String LauncherFolderPathAlias = "%CompanionLauncherFolderPath%";

        public const String ActiveUpdateFolderPathAlias = "%CompanionActiveUpdateFolderPath%";
    }
}
