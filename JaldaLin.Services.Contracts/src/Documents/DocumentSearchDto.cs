/*
 * Paged document search by document state and index values, where each index name maps to an array
 * of IndexSearchValue entries.
 */
using JaldaLin.Services.Contracts.General;
using System.Collections.Generic;

namespace JaldaLin.Services.Contracts.Documents
{
    public class DocumentSearchDto : PaginatedSearchDto
    {
        public string DocumentStateId { get; set; }

        public Dictionary<string, IndexSearchValue[]> IndexSearchValues { get; set; }
    }
}
