/*
 * Has the same fields as the inter-document copy, for moving pages; both extend
 * VersionedDocumentManipulationDto.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class InterDocumentPageMoveDto : VersionedDocumentManipulationDto
  {
    public int[] PageIndexes { get; set; }

    public string TargetDocumentId { get; set; }

    public string ParentTargetDocumentId { get; set; }

    public int TargetPageIndex { get; set; }
  }
}
