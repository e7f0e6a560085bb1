/*
 * Selects which companion client build type a package search targets.
 */
namespace JaldaLin.Services.Contracts.Companion
{
  public class CompanionClientInstallationPackageDownloadSearchDto
  {
    public CompanionClientType ClientType { get; set; }
  }
}
