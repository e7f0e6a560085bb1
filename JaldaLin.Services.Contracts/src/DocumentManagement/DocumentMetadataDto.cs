/*
 * Pairs a document identifier with its metadata object.
 */
using JaldaLin.Services.Contracts.Documents;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class DocumentMetadataDto
  {
    public string DocumentId { get; set; }

    public DocumentMetadata DocumentMetadata { get; set; }
  }
}
