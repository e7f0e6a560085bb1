/*
 * Filters document-specific access documents by one account identifier.
 */
using JaldaLin.Services.Contracts.General;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class UserDocumentSpecificAccessDocumentSearchDto
  {
    public string AccountId { get; set; }
  }
}
