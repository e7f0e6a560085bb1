/*
 * Extends PaginatedSearchDto with arrays of grouping and ordering criteria and a document state id
 * held as a string.
 */
using JaldaLin.Services.Contracts.General;
using JaldaLin.Services.Contracts.IndexMetadata;

namespace JaldaLin.Services.Contracts.Reporting
{
    public class AdminDocumentSummaryReportSearchDto : PaginatedSearchDto
    {
        public GroupByDocumentIndex[] GroupBy { get; set; }
        public OrderByDocumentIndex[] OrderBy { get; set; }
        public string DocumentStateId { get; set; }
    }
}
