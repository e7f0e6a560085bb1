/*
 * Lists the page indexes to remove from a versioned document.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class RemoveDocumentPagesDto : VersionedDocumentManipulationDto
  {
    public int[] PageIndexes { get; set; }
  }
}
