/*
 * Paginated document search within a state, by index field values and explicit document ids, with
 * ordering fields and a direction flag.
 */
using System.Collections.Generic;
using JaldaLin.Serialization;
using JaldaLin.Services.Contracts.Documents;
using JaldaLin.Services.Contracts.General;
using Newtonsoft.Json;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class DocumentViewSearchDto : PaginatedSearchDto
  {
    public string DocumentStateId { get; set; }

    /// <summary>
    /// Keys map to arrays of search values; unlike the dictionary in the hierarchy search, this one
    /// is settable and starts null.
    /// </summary>
    public Dictionary<string, IndexSearchValue[]> IndexSearchValues { get; set; }

    public string[] DocumentIds { get; set; }

    public string[] OrderBy { get; set; }

    public bool IsDescending { get; set; }
  }
}
