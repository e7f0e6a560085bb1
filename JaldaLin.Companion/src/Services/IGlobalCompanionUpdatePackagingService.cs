using JaldaLin.Companion.Launcher;

namespace JaldaLin.Companion.Services
{
    /// <summary>
    /// Round-trip contract: actions written by SaveActions to a package file are read back by
    /// LoadActions from its extracted folder.
    /// </summary>
    public interface IGlobalCompanionUpdatePackagingService
    {
        // Writes the action set to the given package file
        void SaveActions(LauncherActionSet actionSet, string outputPackageFilePath);

        // If applying... We'll pass the extracted content folder and get the hydrated actionset
        LauncherActionSet LoadActions(string updatePackageFolderPath);
    }
}
