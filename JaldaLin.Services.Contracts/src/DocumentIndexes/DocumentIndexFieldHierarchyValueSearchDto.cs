/*
 * Searches field values at one hierarchy index, filtered by per-field search values and optionally
 * scoped to a document state and access right.
 */
using JaldaLin.Serialization;
using System.Collections.Generic;
using JaldaLin.Services.Contracts.Security;
using JaldaLin.Services.Contracts.Documents;
using Newtonsoft.Json;

namespace JaldaLin.Services.Contracts.DocumentIndexes
{
  public class DocumentIndexFieldHierarchyValueSearchDto
  {
    public int HierarchyIndex { get; set; }

    /// <summary>
    /// Get-only and created empty, so it is never null; callers add entries to it instead of
    /// replacing the dictionary.
    /// </summary>
    public Dictionary<string, IndexSearchValue[]> IndexSearchValues { get; } = new Dictionary<string, IndexSearchValue[]>();

    public string DocumentStateId { get; set; }

    public DocumentAccessRight? DocumentStateAccessRight { get; set; }
  }
}
