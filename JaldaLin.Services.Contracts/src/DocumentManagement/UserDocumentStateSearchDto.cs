/*
 * Paginated search keyed by an account identifier and a document state identifier, mirroring the
 * group search.
 */
using JaldaLin.Serialization;
using JaldaLin.Services.Contracts.General;
using Newtonsoft.Json;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class UserDocumentStateSearchDto : PaginatedSearchDto
  {
    public string AccountId { get; set; }

    public string DocumentStateId { get; set; }
  }
}
