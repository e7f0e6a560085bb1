/*
 * Adds the server's latest version and whether an upgrade is available to the installed client
 * details it inherits.
 */
namespace JaldaLin.Services.Contracts.Companion
{
  public class CompanionClientUpdateCheckDto : CompanionClientUpdatePackageDownloadDto
  {
    public string ServerLatestMainApplicationVersion { get; set; }

    public bool ServerHasUpgradePackageAvailable { get; set; }
  }
}
