/*
 * Filters transitions for one document by source and destination state identifiers.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class UserDocumentStateTransitionSearchDto
  {
    public string DocumentId { get; set; }

    public string SourceDocumentStateId { get; set; }

    public string DestinationDocumentStateId { get; set; }
  }
}
