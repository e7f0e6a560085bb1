/*
 * A document to finalize. It repeats the parent id and access-inheritance fields of
 * DocumentVersionDto but declares them itself.
 */
using JaldaLin.Services.Contracts.Documents;
using JaldaLin.Services.Contracts.Preferences;
using JaldaLin.Services.Contracts.Security;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class FinalizeDocumentDto : DocumentDto
  {
    public string ParentDocumentId { get; set; }

    public DocumentSpecificAccessInheritanceMethod DocumentSpecificAccessInheritanceMethod { get; set; }
  }
}
