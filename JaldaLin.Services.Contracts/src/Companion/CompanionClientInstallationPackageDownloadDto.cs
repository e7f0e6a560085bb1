/*
 * Has no members; only its type marks the installation package download payload.
 */
namespace JaldaLin.Services.Contracts.Companion
{
  public class CompanionClientInstallationPackageDownloadDto
  {
  }
}
