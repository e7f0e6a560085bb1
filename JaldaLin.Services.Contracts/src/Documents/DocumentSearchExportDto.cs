/*
 * Has the same criteria as DocumentSearchDto but no paging, since it does not derive from
 * PaginatedSearchDto.
 */
using JaldaLin.Services.Contracts.General;
using System.Collections.Generic;

namespace JaldaLin.Services.Contracts.Documents
{
    public class DocumentSearchExportDto
    {
        public string DocumentStateId { get; set; }

        public Dictionary<string, IndexSearchValue[]> IndexSearchValues { get; set; }
    }
}
