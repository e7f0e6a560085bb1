/*
 * Like the intra-document copy, holds page indexes and one target index.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class IntraDocumentPageMoveDto : VersionedDocumentManipulationDto
  {
    public int[] PageIndexes { get; set; }

    public int TargetPageIndex { get; set; }
  }
}
