/*
 * Holds page indexes and one target index within a single document.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class IntraDocumentPageCopyDto : VersionedDocumentManipulationDto
  {
    public int[] PageIndexes { get; set; }

    public int TargetPageIndex { get; set; }
  }
}
