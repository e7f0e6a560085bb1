/*
 * Lists the document ids to merge and whether the merged documents are retained.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class MergeDocumentsDto : DocumentManipulationDto
  {
    public string[] Documents { get; set; }

    public bool IsMergedDocumentsRetained { get; set; }
  }
}
