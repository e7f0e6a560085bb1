/*
 * Reports an installed client's main application version, its file list and its build type.
 */
namespace JaldaLin.Services.Contracts.Companion
{
  public class CompanionClientUpdatePackageDownloadDto
  {
    public string InstalledClientMainApplicationVersion { get; set; }

    public CompanionClientInstallationFileInfo[] InstalledClientFiles { get; set; }

    public CompanionClientType ClientType { get; set; }
  }
}
