/*
 * Extends a document with its parent document id and with how document-specific access carries
 * over; the page-edit DTOs build on it through VersionedDocumentManipulationDto.
 */
using JaldaLin.Services.Contracts.Documents;
using JaldaLin.Services.Contracts.Preferences;
using JaldaLin.Services.Contracts.Security;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class DocumentVersionDto : DocumentDto
  {
    public string ParentDocumentId { get; set; }

    public DocumentSpecificAccessInheritanceMethod DocumentSpecificAccessInheritanceMethod { get; set; }
  }
}
