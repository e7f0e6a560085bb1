/*
 * Describes one installed file by its path, a long length and a hash string.
 */
namespace JaldaLin.Services.Contracts.Companion
{
  public class CompanionClientInstallationFileInfo
  {
    public string FilePath { get; set; }

    public long FileLength { get; set; }

    public string FileHash { get; set; }
  }
}
