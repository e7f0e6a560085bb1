/*
 * Paginated search keyed by a group identifier and a document state identifier.
 */
using JaldaLin.Serialization;
using JaldaLin.Services.Contracts.General;
using Newtonsoft.Json;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class GroupDocumentStateSearchDto : PaginatedSearchDto
  {
    public string GroupId { get; set; }

    public string DocumentStateId { get; set; }
  }
}
