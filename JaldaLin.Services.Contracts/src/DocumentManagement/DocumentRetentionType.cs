/*
 * Values are powers of two (1, 2, 4, 8), with Unknown as zero.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public enum DocumentRetentionType
  {
    Unknown = 0,
    TempDocuments = 1,
    NonLeafVersions = 2,
    LeafVersions = 4,
    TransientFiles = 8
  }
}
